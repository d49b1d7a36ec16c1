/*
 * Adds to MySqlExe a BeginTransaction method that returns a new MyTransaction, each with its own
 * open connection.
 */
namespace SeldaVel
{
    public class SqlExe : MySqlExe, ISqlExe
    {

        public SqlExe(string providerName, string connectionString) : base(providerName, connectionString) { }
        public IMyTransaction BeginTransaction()
        {
            return new MyTransaction(Factory);
        }
    }
}
