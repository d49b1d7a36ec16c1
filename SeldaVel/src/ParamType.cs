/*
 * Names categories of parameter value, from none or simple values through collection kinds to
 * entity classes.
 */
using System;

namespace SeldaVel
{
    public enum ParamType
    {
        None,
        Simple,
        Enum,
        Struct,
        Hashtable,
        Dictionary,
        Array,
        ArrayList,

        /// <summary>
        /// 泛型，List
        /// </summary>
        List,
        /// <summary>
        /// 根据实体生成参数
        /// </summary>
        Class
    }
}
