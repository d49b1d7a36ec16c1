/*
 * Abstracts a database provider: it creates connections and parameters, and formats names for SQL
 * text and for parameters.
 */
namespace SeldaVel
{
    public interface IFactory
    {
        System.Data.IDbConnection CreateDbConnection();
        System.Data.IDbDataParameter CreateDbDataParameter(string key, object value);

        string ConnectionString { get; }
        string QueryPageTag { get; }

        string FormatNameForSql(string parameterName);
        string FormatNameForParameter(string parameterName);
    }
}
