/*
 * Extension methods on Type that sort types into the groups ParamHelper.GetParamType turns into
 * ParamType values. Matching is by exact type identity through isSame, so subclasses and other
 * generic instantiations do not count. Several checks overlap, which is why the caller tests them
 * in a fixed order. Nullable<T> is looked through for the simple-value and enum checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SeldaVel
{
    /***************************************************************************
    * 类名:TypeExtend
    * 创建时间:2012/6/29
    * 作用:类型扩展类
    ***************************************************************************/
    public static class TypeExtend
    {
        /// <summary>
        /// 是否为简单类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsSimple(this Type type)
        {
            // A value type must appear in the isSimpleValue list, and among reference types only
            // string counts; interfaces, being neither value types nor classes, return false.
            if (type.IsValueType)
                return isSimpleValue(type);
            else if (type.IsClass)
                return isSimpleReference(type);
            else
                return false;
        }

        /// <summary>
        /// 是否为枚举类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsEnum(this Type type)
        {
            if (type.IsEnum)
                return true;
            else
            {
                if (type.IsValueType)
                {
                    // int? is not an enum, but Nullable<SomeEnum> is treated as one here, so
                    // GetParamType files it under Enum.
                    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                    {
                        Type[] types = type.GetGenericArguments();
                        if (types.Length == 1)
                        {
                            return types[0].IsEnum;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// 是否为结构
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsStruct(this Type type)
        {
            // Uses the Type.IsEnum property rather than the extension, so Nullable<SomeEnum>
            // passes here; any other value type outside the simple list, such as Guid or TimeSpan,
            // counts as a struct.
            if (type.IsValueType)
                if (!type.IsEnum && !isSimpleValue(type))
                    return true;
            return false;
        }
        /// <summary>
        /// 是否为哈希表
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsHashtable(this Type type)
        {
            return type.isSame(typeof(Hashtable));
        }
        /// <summary>
        /// 是否为字典
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsDictionary(this Type type)
        {
            // Only Dictionary<string, object> exactly; Dictionary<string, string> fails here and
            // later counts as a Class.
            return type.isSame(typeof(Dictionary<string, object>));
        }
        /// <summary>
        /// 是否为数组
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsArray(this Type type)
        {
            // Any array type qualifies, whatever its element type, so both object[] and int[]
            // match.
            return type.IsArray;
        }

        /// <summary>
        /// 是否为数组列表
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsArrayList(this Type type)
        {
            return type.isSame(typeof(ArrayList));
        }
        /// <summary>
        /// 是否为列表
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsList(this Type type)
        {
            // Exactly List<object>; List<int> and other instantiations fall through to IsClass.
            return type.isSame(typeof(List<object>));
        }

        /// <summary>
        /// 是否为复杂类
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsClass(this Type type)
        {
            // Every class except string returns true, including Hashtable, ArrayList and arrays,
            // so this is only meaningful as the last check.
            if (type.IsClass)
                return !isSimpleReference(type);
            return false;
        }

        /// <summary>
        /// 判断是否属于简单类型值类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static bool isSimpleValue(Type type)
        {
            // The list covers integer types from 8 to 64 bits, float, double, decimal, char, bool
            // and DateTime, each with its nullable form; Guid, TimeSpan and DateTimeOffset are not
            // in it.
            if (type.IsValueType)
                if (!type.IsEnum() && (type.isSame(typeof(Byte)) || type.isSame(typeof(Nullable<byte>)) || type.isSame(typeof(sbyte)) || type.isSame(typeof(Nullable<sbyte>)) || type.isSame(typeof(Int64)) || type.isSame(typeof(Nullable<Int64>)) || type.isSame(typeof(UInt64)) || type.isSame(typeof(Nullable<UInt64>)) || type.isSame(typeof(Int16)) || type.isSame(typeof(Nullable<Int16>)) || type.isSame(typeof(UInt16)) || type.isSame(typeof(Nullable<UInt16>)) || type.isSame(typeof(int)) || type.isSame(typeof(Nullable<int>)) || type.isSame(typeof(UInt32)) || type.isSame(typeof(Nullable<UInt32>)) || type.isSame(typeof(Single)) || type.isSame(typeof(Nullable<Single>)) || type.isSame(typeof(Double)) || type.isSame(typeof(Nullable<Double>)) || type.isSame(typeof(Decimal)) || type.isSame(typeof(Nullable<Decimal>)) || type.isSame(typeof(Char)) || type.isSame(typeof(Nullable<Char>)) || type.isSame(typeof(Boolean)) || type.isSame(typeof(Nullable<Boolean>)) || type.isSame(typeof(DateTime)) || type.isSame(typeof(Nullable<DateTime>))))
                {
                    return true;
                }
            return false;
        }
        /// <summary>
        /// 判断是否属于简单类型引用类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static bool isSimpleReference(Type type)
        {
            // Other reference types, such as byte[] or object, are not simple.
            if (type.IsClass)
                if (type.isSame(typeof(string)))
                    return true;
            return false;
        }

        /// <summary>
        /// 判断是否属于同一类型
        /// </summary>
        /// <param name="type1"></param>
        /// <param name="type2"></param>
        /// <returns></returns>
        private static bool isSame(this Type type1, Type type2)
        {
            // Compares Type objects by identity: typeof(int?) matches Nullable<int>, but a
            // subclass of Hashtable does not match Hashtable.
            if (type1 == type2)
                return true;
            else
                return false;
        }

    }



    
}
