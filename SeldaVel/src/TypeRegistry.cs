using System;
using System.Collections.Generic;

namespace SeldaVel
{
    /// <summary>
    /// Short aliases of the primitive types, the C# keywords that TypeUtils.InstantiatePrimitiveType knows.
    /// </summary>
    public class TypeRegistry
    {
        private static readonly Dictionary<string, Type> _aliases = new Dictionary<string, Type>
        {
            { "bool", typeof(bool) }, { "byte", typeof(byte) }, { "char", typeof(char) },
            { "decimal", typeof(decimal) }, { "double", typeof(double) }, { "short", typeof(short) },
            { "int", typeof(int) }, { "long", typeof(long) }, { "sbyte", typeof(sbyte) },
            { "float", typeof(float) }, { "string", typeof(string) }, { "ushort", typeof(ushort) },
            { "uint", typeof(uint) }, { "ulong", typeof(ulong) }
        };

        /// <summary>
        /// The type behind a short alias, or null for any other name.
        /// </summary>
        public static Type ResolveType(string alias)
        {
            Type type;
            return _aliases.TryGetValue(alias, out type) ? type : null;
        }
    }
}
