using System;

namespace SeldaVel
{
    /// <summary>
    /// Finds a type by its full or assembly-qualified name.
    /// </summary>
    public class TypeResolver
    {
        /// <summary>
        /// Throws when no type of that name loads.
        /// </summary>
        public Type Resolve(string typeName)
        {
            Type type = Type.GetType(typeName, false);
            if (type == null)
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(typeName, false);
                    if (type != null) break;
                }
            }
            if (type == null) throw new TypeLoadException("Could not load type '" + typeName + "'.");
            return type;
        }
    }
}
