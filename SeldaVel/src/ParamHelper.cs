/*
 * Classifies CLR types into ParamType categories and converts raw database values to fit them.
 * GetParamType runs the TypeExtend checks in a fixed order, and ConvertMetaParam uses the
 * resulting category to choose a conversion, unwrapping Nullable<T> through GetUnderlyingType.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SeldaVel
{
    /***************************************************************************
    * 类名:ParamHelper
    * 创建时间:2012/6/29
    * 作用:处理类型工具类
    ***************************************************************************/
    internal class ParamHelper
    {
        /// <summary>
        /// 获取可空类型中的实际类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static Type GetUnderlyingType(Type type)
        {

            // Only Nullable<X> gives a different answer, e.g. int? yields int; reference types and
            // plain value types come back unchanged.
            if (type.IsValueType)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    Type[] types = type.GetGenericArguments();
                    if (types.Length == 1)
                    {
                        return types[0];
                    }
                }
            }
            return type;
        }


        /// <summary>
        /// 转换参数值类型
        /// </summary>
        /// <param name="param"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static object ConvertMetaParam(object param, Type type)
        {
            // DBNull.Value, which readers return for SQL NULL, is handled exactly like a null
            // reference and becomes null.
            if (param != null && !(param is DBNull))
            {
                switch (ParamHelper.GetParamType(type))
                {
                    case ParamType.Simple:
                        // Convert.ChangeType cannot convert to a Nullable<T> target, so the
                        // underlying type from GetUnderlyingType is used instead.
                        return Convert.ChangeType(param, GetUnderlyingType(type));
                    case ParamType.Enum:
                        // Enum targets get the Int32 value, e.g. a decimal 2 from the database
                        // becomes int 2; turning that into the enum itself is left to the caller's
                        // cast.
                        return Convert.ChangeType(param, typeof(Int32));
                    default:

                        break;
                }
            }
            else
            {
                if (param == null || param is DBNull)
                {
                    return null;
                }
            }
            // Types outside Simple and Enum, such as a byte[] column read for an Array target, are
            // returned unchanged.
            return param;
        }


        /// <summary>
        /// 返回参数类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static ParamType GetParamType(Type type)
        {
            ParamType paramType = ParamType.None;
            // Order matters: Hashtable, Dictionary, arrays, ArrayList and List<object> are all
            // classes and must be tested before IsClass, and IsEnum must come before IsStruct
            // because IsStruct also accepts Nullable<SomeEnum>. A type matching none of them stays
            // None.
            if (type.IsSimple())
                paramType = ParamType.Simple;
            else if (type.IsEnum())
                paramType = ParamType.Enum;
            else if (type.IsStruct())
                paramType = ParamType.Struct;
            else if (type.IsHashtable())
                paramType = ParamType.Hashtable;
            else if (type.IsDictionary())
                paramType = ParamType.Dictionary;
            else if (type.IsArray())
                paramType = ParamType.Array;
            else if (type.IsArrayList())
                paramType = ParamType.ArrayList;
            else if (type.IsList())
                paramType = ParamType.List;
            else if (type.IsClass())
                paramType = ParamType.Class;
            return paramType;
        }
    }
}
