/*
 * Covers provider selection and type lookup. SQLite statements run through a provider found by
 * name, and bad provider settings fail with the code's own messages. A caller's XML document
 * defines providers and their parameter-name rules, and type names and type codes resolve to types
 * and default values.
 */
using System;
using System.Xml;
using SeldaVel;
using Xunit;

namespace SeldaVel.Tests
{
    public class ProviderTests
    {
        [Fact]
        public void ProviderFoundByNameRunsStatementsOnItsConnection()
        {
            SqlExe exe = Sqlite.Open();
            Assert.Equal(1, exe.ExecuteNonQuery("insert into T(Id) values(7)"));
            Assert.Equal(7, exe.ExecuteScalar("select Id from T"));
            // The default SQLite provider puts @ before parameter names in SQL.
            Assert.Equal("@0", exe.Factory.FormatNameForSql("0"));
        }

        [Fact]
        public void ProviderSelectionErrorsEndInTheCodesOwnMessages()
        {
            // Both the exception type and the exact message are fixed for an empty provider name,
            // while the unknown name below is checked only by the message's start.
            Assert.Equal("驱动设置错误", Assert.Throws<Exception>(() => new SqlExe("", "Data Source=x")).Message);
            Assert.StartsWith("驱动获取异常:", Assert.Throws<Exception>(() => new MySqlExe("oracle", "Data Source=x")).Message);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<providers><provider name='gone' assemblyName='No.Such.Provider' connectionClass='No.Such.Provider.Connection' commandClass='No.Such.Provider.Command' /></providers>");
            // This entry names an assembly that cannot load and is not disabled, so Init itself
            // throws.
            Assert.StartsWith("驱动初始化异常:", Assert.Throws<Exception>(() => ProviderManager.Init(doc)).Message);
        }

        [Fact]
        public void CallersDocumentGivesItsProvidersWithTheirNameRules()
        {
            XmlDocument doc = new XmlDocument();
            // parameterPrefix sets the prefix written into SQL, and
            // useParameterPrefixInParameter='false' leaves it off the parameter's own name, as the
            // next two asserts show.
            doc.LoadXml("<providers><provider name='lite' assemblyName='System.Data.SQLite' connectionClass='System.Data.SQLite.SQLiteConnection' commandClass='System.Data.SQLite.SQLiteCommand' parameterPrefix=':' useParameterPrefixInParameter='false' />"
                + "<provider name='off' enabled='false' assemblyName='No.Such.Provider' /></providers>");
            ProviderManager.Init(doc);
            DbProvider provider = ProviderManager.GetDbProvider("lite");
            Assert.Equal(":a", provider.FormatNameForSql("a"));
            Assert.Equal("a", provider.FormatNameForParameter("a"));
            Assert.Equal("SQLiteConnection", provider.CreateConnection().GetType().Name);
            Assert.Equal("SQLiteParameter", provider.CreateDataParameter().GetType().Name);
            // The disabled entry names a missing assembly, yet Init does not fail; the entry is
            // still found by name and reports IsEnabled false.
            Assert.False(ProviderManager.GetDbProvider("off").IsEnabled);
        }

        [Fact]
        public void TypeNamesResolveByAliasFullAndQualifiedName()
        {
            Assert.Equal(typeof(int), TypeUtils.ResolveType("int"));
            Assert.Equal(typeof(string), TypeUtils.ResolveType("string"));
            Assert.Equal(typeof(System.Text.StringBuilder), TypeUtils.ResolveType("System.Text.StringBuilder"));
            // An assembly-qualified name reaches a type in a referenced library, and an unknown
            // name must throw TypeLoadException.
            Assert.Equal("SQLiteCommand", TypeUtils.ResolveType("System.Data.SQLite.SQLiteCommand, System.Data.SQLite").Name);
            Assert.Equal(typeof(ProviderManager), TypeUtils.ResolveType("SeldaVel.ProviderManager"));
            Assert.Throws<TypeLoadException>(() => TypeUtils.ResolveType("No.Such.Type"));
        }

        [Fact]
        public void TypeCodesGiveTheirDefaultValues()
        {
            Assert.Equal(0, TypeUtils.InstantiatePrimitiveType(TypeCode.Int32));
            // String's default is the empty string, not null, while Object gives null.
            Assert.Equal("", TypeUtils.InstantiatePrimitiveType(TypeCode.String));
            Assert.Equal(DateTime.MinValue, TypeUtils.InstantiatePrimitiveType(TypeCode.DateTime));
            Assert.Null(TypeUtils.InstantiatePrimitiveType(TypeCode.Object));
        }
    }
}
