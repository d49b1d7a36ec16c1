/*
 * Wraps one DbProvider, chosen by provider name, and binds it to a connection string. Callers use
 * it to create connections and parameters and to format parameter names without touching the
 * provider. MySqlExe, SqlHelper, MyTransaction and RequestScope all work through it.
 */
using System.Data;

namespace SeldaVel
{
    public class Factory : IFactory
    {
        public Factory(string providerName, string connectionString)
        {
            ProviderManager.Init();
            this.Provider = ProviderManager.GetDbProvider(providerName);
            this.ConnectionString = connectionString;
            // The paging template is copied once, at construction. CreateSqlPageTag in MySqlExe
            // reads it through this property.
            this.QueryPageTag = Provider.QueryPageTag;
        }



        private DbProvider Provider { get; set; }

        public string ConnectionString { get; private set; }
        public string QueryPageTag { get; private set; }

        public IDbConnection CreateDbConnection()
        {
            // Each call returns a new connection that carries the stored connection string. This
            // method does not open it, so the caller must open and dispose it.
            IDbConnection conn = Provider.CreateConnection();
            conn.ConnectionString = ConnectionString;
            return conn;
        }

        public IDbDataParameter CreateDbDataParameter(string key, object value)
        {
            IDbDataParameter SqlPar = Provider.CreateDataParameter();
            SqlPar.ParameterName = key;
            SqlPar.Value = value;
            return SqlPar;
        }

        public string FormatNameForSql(string parameterName)
        {
            return Provider.FormatNameForSql(parameterName);
        }

        public string FormatNameForParameter(string parameterName)
        {
            return Provider.FormatNameForParameter(parameterName);
        }

    }
}
