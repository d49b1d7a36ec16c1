using EmitMapper.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace SeldaVel
{
    /// <summary>
    /// Maps reader rows to new T objects: a column meets a public writable field or property by
    /// its [Column] name, else by its own name, ignoring case. [Ignore]d members and the skipped
    /// columns are left alone, and a NULL leaves the member's default.
    /// </summary>
    public class DataReaderToObjectMapper<T>
    {
        private readonly string[] _skipColumns;

        public DataReaderToObjectMapper(string[] skipColumns)
        {
            _skipColumns = skipColumns ?? new string[0];
        }

        /// <summary>
        /// Maps the row the reader stands on; Read() is not called.
        /// </summary>
        public T ReadSingle(IDataReader reader)
        {
            return MapRow(reader, GetColumnMembers(reader));
        }

        /// <summary>
        /// Reads to the end, one object a row.
        /// </summary>
        public IList<T> ReadCollection(IDataReader reader)
        {
            IList<T> list = new List<T>();
            MemberInfo[] members = GetColumnMembers(reader);
            while (reader.Read())
            {
                list.Add(MapRow(reader, members));
            }
            return list;
        }

        /// <summary>
        /// The member that each column of the reader fills, or null.
        /// </summary>
        private MemberInfo[] GetColumnMembers(IDataReader reader)
        {
            MemberInfo[] writable = ReflectionUtils.GetPublicFieldsAndProperties(typeof(T))
                .Where(m => !m.IsDefined(typeof(IgnoreAttribute), true)
                    && (m is FieldInfo ? !((FieldInfo)m).IsInitOnly : ((PropertyInfo)m).GetSetMethod() != null))
                .ToArray();
            MemberInfo[] members = new MemberInfo[reader.FieldCount];
            for (int i = 0; i < reader.FieldCount; i++)
            {
                string name = reader.GetName(i);
                if (_skipColumns.Contains(name, StringComparer.OrdinalIgnoreCase)) continue;
                members[i] = writable.FirstOrDefault(m => string.Equals(ColumnName(m), name, StringComparison.OrdinalIgnoreCase));
            }
            return members;
        }

        private static string ColumnName(MemberInfo member)
        {
            ColumnAttribute column = (ColumnAttribute)Attribute.GetCustomAttribute(member, typeof(ColumnAttribute), true);
            return column == null ? member.Name : column.ColumnName;
        }

        private static T MapRow(IDataReader reader, MemberInfo[] members)
        {
            T t = Activator.CreateInstance<T>();
            for (int i = 0; i < members.Length; i++)
            {
                object value = reader[i];
                if (members[i] == null || value == null || value is DBNull) continue;
                if (members[i] is FieldInfo)
                {
                    FieldInfo field = (FieldInfo)members[i];
                    field.SetValue(t, ConvertValue(value, field.FieldType));
                }
                else
                {
                    PropertyInfo property = (PropertyInfo)members[i];
                    property.SetValue(t, ConvertValue(value, property.PropertyType), null);
                }
            }
            return t;
        }

        private static object ConvertValue(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            return target.IsEnum ? Enum.ToObject(target, value) : ParamHelper.ConvertMetaParam(value, type);
        }
    }
}
