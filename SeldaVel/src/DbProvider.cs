/*
 * Describes one database driver by the class names of its connection and command types, and turns
 * those names into live objects. Initialize resolves the connection type and builds one template
 * command. CreateConnection and CreateDataParameter then make new objects from those two fields,
 * so Initialize must run before either is called. The two Format methods add ParameterPrefix only
 * when their flag is set.
 */
using System;
using System.Data;

namespace SeldaVel
{
    /***************************************************************************
    * 类名:DbProvider
    * 作用:数据库驱动,由providers.config中的provider节点生成
    ***************************************************************************/
    public class DbProvider
    {
        public string AssemblyName { get; set; }
        public string CommandBuilderClass { get; set; }
        public string DbCommandClass { get; set; }
        public string DbConnectionClass { get; set; }
        public string DataAdapterClass { get; set; }
        public string Description { get; set; }
        public bool IsEnabled { get; set; }
        public string Name { get; set; }
        public string ParameterDbTypeClass { get; set; }
        public string ParameterDbTypeProperty { get; set; }
        public string ParameterPrefix { get; set; }
        public bool UseParameterPrefixInParameter { get; set; }
        public bool UseParameterPrefixInSql { get; set; }
        public string QueryPageTag { get; set; }

        private Type _connectionType;
        /// <summary>
        /// 用于创建驱动自身参数类型的命令对象
        /// </summary>
        private IDbCommand _templateCommand;

        /// <summary>
        /// 在驱动程序集中查找连接类和命令类
        /// </summary>
        public void Initialize()
        {
            // Joining class and assembly as "Class, Assembly" gives the assembly-qualified form,
            // so the type is looked up in the driver's own assembly.
            _connectionType = TypeUtils.ResolveType(DbConnectionClass + ", " + AssemblyName);
            _templateCommand = (IDbCommand)Activator.CreateInstance(TypeUtils.ResolveType(DbCommandClass + ", " + AssemblyName));
        }

        public IDbConnection CreateConnection()
        {
            // Each call builds a new connection through the type's parameterless constructor and
            // keeps no reference to it.
            return (IDbConnection)Activator.CreateInstance(_connectionType);
        }

        public IDbDataParameter CreateDataParameter()
        {
            return _templateCommand.CreateParameter();
        }

        public string FormatNameForSql(string name)
        {
            // With prefix "@" and the flag set, "id" becomes "@id"; with the flag clear the name
            // passes through unchanged.
            return UseParameterPrefixInSql ? ParameterPrefix + name : name;
        }

        public string FormatNameForParameter(string name)
        {
            return UseParameterPrefixInParameter ? ParameterPrefix + name : name;
        }
    }
}
