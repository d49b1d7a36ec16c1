// Stand-in for the EmitMapper library, which no registry here serves. It holds only the member
// that SeldaVel calls.
using System;
using System.Linq;
using System.Reflection;

namespace EmitMapper.Utils
{
    public static class ReflectionUtils
    {
        /// <summary>
        /// The public instance fields and properties of type, its inherited ones included.
        /// </summary>
        public static MemberInfo[] GetPublicFieldsAndProperties(Type type)
        {
            return type.GetMembers(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.MemberType == MemberTypes.Field || m.MemberType == MemberTypes.Property)
                .ToArray();
        }
    }
}
