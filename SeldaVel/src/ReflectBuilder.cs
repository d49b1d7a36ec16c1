/*
 * Turns an object into a Hashtable keyed by member name. Each public field and each public
 * property that has a getter is read by reflection. The value is passed through
 * ParamHelper.ConvertMetaParam together with the member's declared type, and the result is stored
 * under the member's name.
 */
using EmitMapper.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace SeldaVel
{
    public class ReflectBuilder
    {
        public static Hashtable ModelToHashtable(object model)
        {
            Hashtable hash = new Hashtable();

            // Write-only properties are dropped here because GetValue needs a getter. A null model
            // fails at model.GetType() before any member is read. For example, a readable property
            // Id and a public field Name give two entries, "Id" and "Name".
            IEnumerable<MemberInfo> memlist = ReflectionUtils.GetPublicFieldsAndProperties(model.GetType())
                .Where(m => m.MemberType == MemberTypes.Field || (m.MemberType == MemberTypes.Property && ((PropertyInfo)m).GetGetMethod() != null));

            string key;
            object val;
            Type valType;

            PropertyInfo pi;
            FieldInfo fi;
            foreach (MemberInfo mem in memlist)
            {
                key = mem.Name;
                val = null;
                valType = null;

                if (mem.MemberType == MemberTypes.Property)
                {
                    pi = (PropertyInfo)mem;
                    val = pi.GetValue(model, null);
                    valType = pi.PropertyType;

                    val = ParamHelper.ConvertMetaParam(val, valType);
                }
                else if (mem.MemberType == MemberTypes.Field)
                {
                    fi = (FieldInfo)mem;
                    val = fi.GetValue(model);
                    valType = fi.FieldType;

                    val = ParamHelper.ConvertMetaParam(val, valType);
                }

                // Hashtable.Add throws ArgumentException if the same key is added twice.
                hash.Add(key, val);
            }

            return hash;
        }
    }
}
