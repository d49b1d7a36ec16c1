/*
 * Holds one open connection, its transaction and a single command bound to both, so every
 * statement issued through it runs inside that transaction. The constructor opens everything; the
 * caller then runs NonQuery and Query methods, calls Commit or Rollback, and finally calls
 * Dispose. Each method reuses the shared Command, resetting its parameters, type and text before
 * binding a new SqlRequest from SqlBuilder.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace SeldaVel
{
    public class MyTransaction : IMyTransaction
    {
        public MyTransaction(IFactory factory)
        {
            this.Factory = factory;
            Connection = Factory.CreateDbConnection();
            // If opening the connection or starting the transaction fails, the connection is
            // disposed before the exception is rethrown. A failed construction therefore leaves no
            // open connection behind.
            try
            {
                Connection.Open();
                Transaction = Connection.BeginTransaction();
            }
            catch
            {
                Connection.Dispose();
                throw;
            }
            Command = Connection.CreateCommand();
            Command.Connection = Connection;
            Command.Transaction = Transaction;

        }

        public IFactory Factory { get; private set; }
        public IDbConnection Connection { get; private set; }
        public IDbTransaction Transaction { get; private set; }
        public IDbCommand Command { get; private set; }
        public void Commit()
        {
            Transaction.Commit();
        }

        public void Rollback()
        {
            Transaction.Rollback();
        }

        /// <summary>
        /// Disposes in reverse order of creation: command, transaction, then connection. Nothing is
        /// committed here, so this method does not commit work that was not passed to Commit.
        /// </summary>
        public void Dispose()
        {
            Command.Dispose();
            Transaction.Dispose();
            Connection.Dispose();
        }

        public int NonQuery(string sql)
        {
            // Clearing is needed because the Command is shared; parameters left from the previous
            // call would otherwise be sent with this one.
            Command.Parameters.Clear();
            Command.CommandType = CommandType.Text;
            Command.CommandText = sql;
            return Command.ExecuteNonQuery();
        }

        public int NonQuery(string sql, object para)
        {
            Command.Parameters.Clear();
            Command.CommandType = CommandType.Text;

            var sqlrequest = SqlBuilder.GetSqlRequest(Factory, sql, para);
            Command.CommandText = sqlrequest.SqlTag;
            SqlHelperExt.AddRange(Command.Parameters, sqlrequest.SqlPara);
            return Command.ExecuteNonQuery();
        }


        public T QueryObject<T>(string sql)
        {
            return this.BaseQueryObject<T>(sql);
        }

        public IList<T> QueryList<T>(string sql)
        {
            return BaseQueryList<T>(sql);
        }

        public DataTable QueryTable(string sql)
        {
            return this.BaseQueryTable(sql);
        }

        public T QueryObject<T>(string sql, object para)
        {
            return this.BaseQueryObject<T>(sql, para);
        }

        public IList<T> QueryList<T>(string sql, object para)
        {
            return BaseQueryList<T>(sql, para);
        }

        public DataTable QueryTable(string sql, object para)
        {
            return this.BaseQueryTable(sql, para);

        }


        /// <summary>
        /// Returns default(T) when the query yields no rows. Otherwise only the first row is mapped
        /// through DataReaderExtend.ToObject, and the loop stops at once.
        /// </summary>
        private T BaseQueryObject<T>(string sql, object para = null)
        {

            T rs = default(T);
            Command.Parameters.Clear();
            Command.CommandType = CommandType.Text;

            // The same null check appears in all three query helpers, so the no-parameter
            // overloads share this path with the parameter ones.
            SqlRequest sqlrequest = (para == null ? SqlBuilder.GetSqlRequest(Factory, sql) : SqlBuilder.GetSqlRequest(Factory, sql, para));

            Command.CommandText = sqlrequest.SqlTag;
            SqlHelperExt.AddRange(Command.Parameters, sqlrequest.SqlPara);

            // The reader is disposed inside this method, so it is closed before the shared command
            // is used again.
            using (IDataReader dr = Command.ExecuteReader())
            {
                while (dr.Read())
                {
                    rs = DataReaderExtend.ToObject<T>(dr);
                    break;
                }
            }
            return rs;
        }

        private IList<T> BaseQueryList<T>(string sql, object para = null)
        {
            IList<T> rs = new List<T>();
            Command.Parameters.Clear();
            Command.CommandType = CommandType.Text;

            SqlRequest sqlrequest = (para == null ? SqlBuilder.GetSqlRequest(Factory, sql) : SqlBuilder.GetSqlRequest(Factory, sql, para));

            Command.CommandText = sqlrequest.SqlTag;
            SqlHelperExt.AddRange(Command.Parameters, sqlrequest.SqlPara);

            using (IDataReader dr = Command.ExecuteReader())
            {
                rs = DataReaderExtend.ToList<T>(dr);
            }
            return rs;
        }


        private DataTable BaseQueryTable(string sql, object para = null)
        {
            Command.Parameters.Clear();
            Command.CommandType = CommandType.Text;

            SqlRequest sqlrequest = (para == null ? SqlBuilder.GetSqlRequest(Factory, sql) : SqlBuilder.GetSqlRequest(Factory, sql, para));

            Command.CommandText = sqlrequest.SqlTag;
            SqlHelperExt.AddRange(Command.Parameters, sqlrequest.SqlPara);

            // DataTable.Load consumes the reader's columns and rows. A query that returns no rows
            // gives a table with the result's columns and no rows.
            DataTable reTable = new DataTable();

            using (IDataReader dr = Command.ExecuteReader())
            {
                reTable.Load(dr);
            }
            return reTable;
        }

    }
}
