/*
 * Extension methods that turn the rows of an IDataReader into typed results. Both methods ask
 * ParamHelper.GetParamType how to treat T and then build each value by category: a scalar
 * converted from the first column, an object array, ArrayList or List<object> of column values in
 * column order, a Hashtable or Dictionary keyed by column name, or another class through
 * DataReaderToObjectMapper. ToObject reads whatever row the reader is already on, while ToList
 * advances the reader itself until Read returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace SeldaVel
{
    /***************************************************************************
    * 类名:DataReaderExtend
    * 创建时间:2012/6/29
    * 作用:DataReader解析扩展方法类
    ***************************************************************************/
    public static class DataReaderExtend
    {
        /// <summary>
        /// IDataReader解析单个对象的扩展方法
        /// </summary>
        /// <typeparam name="T">数据返回类型</typeparam>
        /// <param name="dr">IDataReader 对象 （DataReader不进行关闭，固有using语句）</param>
        /// <returns>解析后的结果</returns>
        public static T ToObject<T>(this IDataReader dr)
        {

            // Starts as default(T), but every case below either assigns t or throws, so this
            // initial value is never what gets returned.
            T t = default(T);
            // 获取返回类型
            ParamType paramType = ParamHelper.GetParamType(typeof(T));
            // No Read call happens here, so the caller must already have advanced dr to a row;
            // otherwise there is no current row for the indexer to read.
            switch (paramType)
            {
                case ParamType.Simple:
                case ParamType.Enum:
                    // Only column 0 is read and any extra columns are ignored; for example a long
                    // 7 read for T = int? is turned into an int 7 by ConvertMetaParam before the
                    // cast, and DBNull becomes null.
                    object param = ParamHelper.ConvertMetaParam(dr[0], typeof(T));
                    t = (T)param;
                    break;
                case ParamType.Array:
                    object[] arys = new object[dr.FieldCount];
                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        arys[i] = dr[i];
                    }
                    // The detour through object is needed because C# allows no direct conversion
                    // from object[] to an unconstrained T.
                    t = (T)(object)arys;
                    break;
                case ParamType.ArrayList:
                    ArrayList ary = new ArrayList();
                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        ary.Add(dr[i]);
                    }
                    t = (T)(object)ary;
                    break;
                case ParamType.List:
                    List<object> lst = new List<object>();
                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        lst.Add(dr[i]);
                    }
                    t = (T)(object)lst;
                    break;
                case ParamType.Hashtable:
                    Hashtable hs = new Hashtable();
                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        // Keys are the column names, and Hashtable.Add throws if two columns share
                        // a name, as when a join returns two columns both called Id.
                        hs.Add(dr.GetName(i), dr[i]);
                    }
                    t = (T)(object)hs;
                    break;
                case ParamType.Dictionary:
                    Dictionary<String, Object> dic = new Dictionary<String, Object>();
                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        // Same as the Hashtable case but typed: Dictionary.Add also throws on a
                        // repeated column name, and values stay as the raw reader objects,
                        // including DBNull for SQL NULL.
                        dic.Add(dr.GetName(i), dr[i]);
                    }
                    t = (T)(object)dic;
                    break;
                case ParamType.Class:
                    // Class types are mapped by DataReaderToObjectMapper, with null
                    // passed as its argument.
                    t = new DataReaderToObjectMapper<T>(null).ReadSingle(dr);
                    break;
                // Reached for ParamType.Struct and ParamType.None, for example T = Guid or an
                // interface type.
                default:
                    throw new Exception("暂不支持该类型:" + typeof(T).Name);
            }
            return t;
        }

        /// <summary>
        /// IDataReader解析对象集合的扩展方法
        /// </summary>
        /// <typeparam name="T">数据返回类型</typeparam>
        /// <param name="dr">IDataReader 对象 （DataReader不进行关闭，固有using语句）</param>
        /// <returns>解析后的结果</returns> 
        public static IList<T> ToList<T>(this IDataReader dr)
        {
            // An empty result set leaves this list empty rather than null, except in the Class
            // case, where the mapper's return value replaces it.
            IList<T> list = new List<T>();
            // 获取返回类型
            ParamType paramType = ParamHelper.GetParamType(typeof(T));
            switch (paramType)
            {
                case ParamType.Simple:
                case ParamType.Enum:
                    // Each loop calls Read itself, so rows the caller already consumed are skipped
                    // and the reader ends up past its last row.
                    while (dr.Read())
                    {
                        object param = ParamHelper.ConvertMetaParam(dr[0], typeof(T));
                        list.Add((T)param);
                    }
                    break;
                case ParamType.Array:

                    while (dr.Read())
                    {
                        // A fresh array per row is required; reusing one array would make every
                        // list entry show the last row's values.
                        object[] arys = new object[dr.FieldCount];
                        for (int i = 0; i < dr.FieldCount; i++)
                        {
                            arys[i] = dr[i];
                        }
                        list.Add((T)(object)arys);
                    }
                    break;
                case ParamType.ArrayList:
                    while (dr.Read())
                    {
                        ArrayList ary = new ArrayList();
                        for (int i = 0; i < dr.FieldCount; i++)
                        {
                            ary.Add(dr[i]);
                        }
                        list.Add((T)(object)ary);
                    }
                    break;
                case ParamType.List:
                    while (dr.Read())
                    {
                        List<object> lst = new List<object>();
                        for (int i = 0; i < dr.FieldCount; i++)
                        {
                            lst.Add(dr[i]);
                        }
                        list.Add((T)(object)lst);
                    }
                    break;
                case ParamType.Hashtable:
                    while (dr.Read())
                    {
                        Hashtable hs = new Hashtable();
                        for (int i = 0; i < dr.FieldCount; i++)
                        {
                            hs.Add(dr.GetName(i), dr[i]);
                        }
                        list.Add((T)(object)hs);
                    }
                    break;
                case ParamType.Dictionary:
                    while (dr.Read())
                    {
                        Dictionary<String, Object> dic = new Dictionary<String, Object>();
                        for (int i = 0; i < dr.FieldCount; i++)
                        {
                            dic.Add(dr.GetName(i), dr[i]);
                        }
                        list.Add((T)(object)dic);
                    }
                    break;
                case ParamType.Class:
                    // The mapper consumes the reader on its own, and the empty list created above
                    // is discarded in favour of its result.
                    list = new DataReaderToObjectMapper<T>(null).ReadCollection(dr);
                    break;
                default:
                    throw new Exception("暂不支持该类型:" + typeof(T).Name);
            }
            return list;
        }
    }

}
