/*
 * Defines three attributes: TableAttribute stores a table name for a class, ColumnAttribute stores
 * a column name for a property or field, and IgnoreAttribute holds no data and can mark a property
 * or field.
 */
using System;

namespace SeldaVel
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string value)
        {
            TableName = value;
        }

        private string _TableName;
        public string TableName { get { return _TableName; } set { _TableName = value; } }
    }
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ColumnAttribute : Attribute
    {
        public ColumnAttribute(string value)
        {
            ColumnName = value;
        }
        private string _ColumnName;
        public string ColumnName { get { return _ColumnName; } set { _ColumnName = value; } }
    }
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IgnoreAttribute : Attribute { }
}
