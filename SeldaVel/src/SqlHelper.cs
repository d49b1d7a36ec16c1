/*
 * Runs SQL text and stored procedures over connections made by an IFactory, and returns the
 * results as a DataTable, an open IDataReader, a list or single object of T, a scalar, or a row
 * count. Each Execute method asks CreatConn for the instance's cached connection, builds a command
 * with any parameters, runs it, and then calls CloseConn without its flag, so the connection is
 * kept for the next call. That connection lives in MemoryHelper under a key made in the
 * constructor. ExecuteTransaction instead opens a private connection, runs all its statements in
 * one transaction, and closes it after commit or rollback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SeldaVel
{
    /// <summary>
    /// Every method except ExecuteTransaction runs on one connection that is cached per instance
    /// and left open until Dispose. CloseConn without its flag does nothing, so the next call
    /// reuses that connection.
    /// </summary>
    public class SqlHelper : ISqlHelper
    {
        /// <summary>
        /// Set only by the constructor. Every connection this instance opens, cached or private,
        /// comes from its CreateDbConnection.
        /// </summary>
        private IFactory _factory;
        public IFactory Factory { get => _factory; private set => _factory = value; }

        /// <summary>
        /// 链接缓存键
        /// </summary>
        private string connectionCacheKey = null;

        /// <summary>
        /// Covers only the lookup, opening and removal of the cached connection, not the commands
        /// that later run on it.
        /// </summary>
        private readonly object _connLock = new object();

        /// <summary>
        /// 构造方法 实例化类并传入工厂对象
        /// </summary>
        /// <param name="factory"></param>
        public SqlHelper(IFactory factory)
        {
            // Format "N" writes the GUID as 32 hex digits without hyphens, giving a key such as
            // SELDAVELCONN_ followed by those digits. Each instance therefore has its own cache
            // entry, and two SqlHelper objects do not share a cached connection even when they use
            // the same factory.
            connectionCacheKey = string.Format("SELDAVELCONN_{0}", Guid.NewGuid().ToString("N"));
            this.Factory = factory;
        }


        /// <summary>
        /// 创建链接
        /// </summary>
        /// <param name="isNew"></param>
        /// <returns></returns>
        public IDbConnection CreatConn(bool isNew = false)
        {
            // With isNew false the result is the shared cached connection, which callers must not
            // close or dispose. With isNew true it is a fresh open connection that the caller
            // owns; ExecuteTransaction uses this path.
            IDbConnection conn = null;

            if (!isNew)
            {
                // One thread at a time finds or opens the cached connection, so workers that
                // start together share one connection instead of opening several.
                lock (_connLock)
                {
                    // Anything stored under this key that is not an open IDbConnection, including
                    // nothing at all, leads to a new connection below.
                    object obj = MemoryHelper.Get(connectionCacheKey);
                    // A cached connection that is no longer open, closed or broken, is replaced.
                    if (obj is IDbConnection && ((IDbConnection)obj).State == ConnectionState.Open)
                    {
                        conn = (IDbConnection)obj;
                    }
                    else
                    {
                        //获取工厂连接
                        conn = this.Factory.CreateDbConnection();
                        // The connection is cached only after Open succeeds. A failed open leaves
                        // any earlier entry as it was, so the next call sees it is not open and
                        // tries again.
                        try
                        {
                            conn.Open();//打开连接
                            MemoryHelper.Set(connectionCacheKey, conn);//链接加入缓存
                        }
                        catch (Exception ex)
                        {
                            // The unopened connection is released before the exception is
                            // rethrown. The provider's error stays reachable as InnerException,
                            // and its message is copied into the new exception.
                            conn.Dispose();
                            throw new Exception("conn open fail:" + ex.Message, ex);
                        }
                    }
                }
            }
            else
            {
                //获取工厂连接
                conn = this.Factory.CreateDbConnection();
                // This path skips both the cache and the lock, so each call yields a separate
                // connection.
                try
                {
                    conn.Open();//打开连接
                }
                catch (Exception ex)
                {
                    conn.Dispose();
                    throw new Exception("conn open fail:" + ex.Message, ex);
                }
            }

            return conn;
        }

        /// <summary>
        /// Closes and drops the cached connection; a later call opens a new one.
        /// </summary>
        public void Dispose()
        {
            lock (_connLock)
            {
                // The entry is removed before the connection is disposed, all under the lock, so
                // any CreatConn that takes the lock afterwards finds nothing and opens a new
                // connection. On an instance with nothing cached, Dispose does nothing.
                IDbConnection conn = MemoryHelper.Get(connectionCacheKey) as IDbConnection;
                MemoryHelper.Remove(connectionCacheKey);
                if (conn != null) conn.Dispose();
            }
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        /// <param name="conn"></param>
        public void CloseConn(IDbConnection conn, bool isClose = false)
        {
            // Closes only when isClose is true. The query methods call this without the flag, so
            // the cached connection stays open.
            if (isClose) conn.Close();
        }

        /// <summary>
        /// 执行查询返回DataTable
        /// </summary>
        /// <param name="sql"></param>
        /// <returns>DataTable</returns>
        public DataTable ExecuteTable(string sql)
        {
            DataTable dt = new DataTable();

            //获取连接
            IDbConnection conn = CreatConn();

            // The command is disposed when this block ends, but the connection is not; only the
            // reader is closed, so the cached connection stays open for the next call.
            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                // ReaderToTable closes the reader itself; this using block also disposes the
                // reader if loading throws.
                using (IDataReader idr = cmd.ExecuteReader())
                {
                    dt = ReaderToTable(idr);
                }
            }

            //共享同一连接时下面语句禁用
            CloseConn(conn);

            return dt;
        }

        /// <summary>
        /// 执行查询返回DataReader
        /// </summary>
        /// <param name="sql"></param>
        /// <returns>IDataReader</returns>
        public IDataReader ExecuteReader(string sql)
        {
            IDataReader idr = null;

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                // The reader outlives the command's using block and is returned open on the shared
                // connection. The caller must close it, and while it stays open that connection is
                // still occupied by this result set.
                idr = cmd.ExecuteReader();
            }

            //关闭连接
            CloseConn(conn);

            return idr;
        }

        /// <summary>
        /// 执行查询返回IList集合
        /// </summary>
        /// <param name="sql"></param>
        /// <returns>IList</returns>
        public IList<T> ExecuteList<T>(string sql)
        {
            IList<T> ls;

            //获取连接
            IDbConnection conn = CreatConn();


            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                using (IDataReader idr = cmd.ExecuteReader())
                {
                    ls = this.ReaderToList<T>(idr);
                }
            }

            //关闭连接
            CloseConn(conn);

            return ls;
        }

        /// <summary>
        /// 执行查询返回对象T
        /// </summary>
        /// <param name="sql"></param>
        /// <returns>T</returns>
        public T ExecuteObject<T>(string sql)
        {
            T res = default(T);

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                using (IDataReader idr = cmd.ExecuteReader())
                {
                    // ReaderToObject moves only onto the first row, so any further rows are
                    // ignored. An empty result gives default(T), which is null for reference
                    // types.
                    res = this.ReaderToObject<T>(idr);
                }
            }

            //关闭连接
            CloseConn(conn);

            return res;
        }

        /// <summary>
        /// 执行查询返回首行首列
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public object ExecuteScalar(string sql)
        {
            object res = null;

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                // ExecuteScalar gives the first column of the first row. It returns null when
                // there are no rows and DBNull.Value when that cell is SQL NULL; the value is
                // returned unconverted.
                res = cmd.ExecuteScalar();
            }

            //关闭连接
            CloseConn(conn);

            return res;
        }

        /// <summary>
        /// 执行查询返回DataTable(执行带有参数的SQL语句)
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="par"></param>
        /// <returns>DataTable</returns>
        public DataTable ExecuteTable(string sql, IDataParameter[] par)
        {
            DataTable dt = new DataTable();

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                // IDataParameterCollection has no AddRange of its own, so this call is
                // SqlHelperExt.AddRange. A null or empty par adds nothing, and the SQL then runs
                // without parameters.
                cmd.Parameters.AddRange(par);

                using (IDataReader idr = cmd.ExecuteReader())
                {
                    dt = ReaderToTable(idr);
                }
            }

            //关闭连接
            CloseConn(conn);

            return dt;
        }

        public DataTable ExecuteTable(string sql, IDataParameter par)
        {
            DataTable dt = new DataTable();

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                // The single-parameter overloads add par as it is, without the null check that the
                // array overloads get from AddRange.
                cmd.Parameters.Add(par);

                using (IDataReader idr = cmd.ExecuteReader())
                {
                    dt = ReaderToTable(idr);
                }
            }

            //关闭连接
            CloseConn(conn);

            return dt;
        }

        /// <summary>
        /// 执行查询返回DataReader(执行带有参数的SQL语句)
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="par"></param>
        /// <returns>DataReader</returns>
        public IDataReader ExecuteReader(string sql, IDataParameter[] par)
        {
            IDataReader idr = null;

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                cmd.Parameters.AddRange(par);
                // As in the ExecuteReader overload without parameters, the reader is returned open
                // and the caller must close it.
                idr = cmd.ExecuteReader();
            }

            //关闭连接
            CloseConn(conn);

            return idr;
        }

        public IDataReader ExecuteReader(string sql, IDataParameter par)
        {
            IDataReader idr = null;

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                cmd.Parameters.Add(par);
                idr = cmd.ExecuteReader();
            }

            //关闭连接
            CloseConn(conn);

            return idr;
        }

        /// <summary>
        /// 执行查询返回IList集合(执行带有参数的SQL语句)
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="par"></param>
        /// <returns>IList</returns>
        public IList<T> ExecuteList<T>(string sql, IDataParameter[] par)
        {
            IList<T> ls;

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                cmd.Parameters.AddRange(par);
                using (IDataReader idr = cmd.ExecuteReader())
                {
                    ls = this.ReaderToList<T>(idr);
                }
            }

            //关闭连接
            CloseConn(conn);

            return ls;
        }

        public IList<T> ExecuteList<T>(string sql, IDataParameter par)
        {
            IList<T> ls;

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                cmd.Parameters.Add(par);
                using (IDataReader idr = cmd.ExecuteReader())
                {
                    ls = this.ReaderToList<T>(idr);
                }
            }

            //关闭连接
            CloseConn(conn);

            return ls;
        }

        /// <summary>
        /// 执行查询返回对象T(执行带有参数的SQL语句)
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="par"></param>
        /// <returns>T</returns>
        public T ExecuteObject<T>(string sql, IDataParameter[] par)
        {
            T obj = default(T);

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                cmd.Parameters.AddRange(par);
                using (IDataReader idr = cmd.ExecuteReader())
                {
                    obj = this.ReaderToObject<T>(idr);
                }
            }

            //关闭连接
            CloseConn(conn);

            return obj;
        }

        public T ExecuteObject<T>(string sql, IDataParameter par)
        {
            T obj = default(T);

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                cmd.Parameters.Add(par);
                using (IDataReader idr = cmd.ExecuteReader())
                {
                    obj = this.ReaderToObject<T>(idr);
                }
            }

            //关闭连接
            CloseConn(conn);

            return obj;
        }

        /// <summary>
        /// 执行查询返回首行首列(执行带有参数的SQL语句)
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="par"></param>
        /// <returns></returns>
        public object ExecuteScalar(string sql, IDataParameter[] par)
        {
            object res = null;

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                cmd.Parameters.AddRange(par);
                res = cmd.ExecuteScalar();
            }

            //关闭连接
            CloseConn(conn);

            return res;
        }

        public object ExecuteScalar(string sql, IDataParameter par)
        {
            object res = null;

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                cmd.Parameters.Add(par);
                res = cmd.ExecuteScalar();
            }

            //关闭连接
            CloseConn(conn);

            return res;
        }

        /// <summary>
        /// 执行insert,update,delete语句
        /// </summary>
        /// <param name="sql"></param>
        /// <returns>受影响的行数</returns>
        public int ExecuteNonQuery(string sql)
        {
            int flag = 0;

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                // The count is what the provider reports. Under standard ADO.NET, statements other
                // than INSERT, UPDATE and DELETE report -1.
                flag = cmd.ExecuteNonQuery();
            }

            //关闭连接
            CloseConn(conn);

            return flag;
        }

        /// <summary>
        /// 执行insert,update,delete语句(执行带参数的语句)
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="par"></param>
        /// <returns>受影响的行数</returns>
        public int ExecuteNonQuery(string sql, IDbDataParameter[] par)
        {
            int flag = 0;

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                // An IDbDataParameter[] is accepted by the IDataParameter[] extension because of
                // array covariance.
                cmd.Parameters.AddRange(par);
                flag = cmd.ExecuteNonQuery();
            }

            //关闭连接
            CloseConn(conn);

            return flag;
        }

        public int ExecuteNonQuery(string sql, IDbDataParameter par)
        {
            int flag = 0;

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.Connection = conn;
                cmd.Parameters.Add(par);
                flag = cmd.ExecuteNonQuery();
            }

            //关闭连接
            CloseConn(conn);

            return flag;
        }

        /// <summary>
        /// 事务
        /// </summary>
        /// <param name="sqlList">sql 语句集合  List[string,IDataParameter[]]</param>
        /// <returns></returns>
        public bool ExecuteTransaction(IDictionary sqlList)
        {
            //获取新连接
            IDbConnection conn = CreatConn(true);

            // The transaction belongs to the fresh connection from CreatConn(true), so nothing run
            // through the cached connection takes part in it.
            using (IDbTransaction tran = conn.BeginTransaction())
            {
                try
                {
                    // One command object is reused for every statement, and its CommandType stays
                    // at the default, Text.
                    using (IDbCommand cmd = conn.CreateCommand())
                    {
                        // Statements run in the dictionary's enumeration order: an OrderedDictionary
                        // keeps the order they were added, a Hashtable does not. The SQL text is the
                        // key, so the same statement text can appear only once.
                        foreach (DictionaryEntry sqlListItem in sqlList)
                        {
                            // Clearing first keeps the previous statement's parameters from being
                            // sent with this one. For example, with an UPDATE entry holding one
                            // parameter followed by a DELETE entry holding null, the DELETE runs
                            // with no parameters.
                            cmd.Parameters.Clear();
                            cmd.CommandText = sqlListItem.Key.ToString();

                            // A null value means the statement has no parameters. Any non-null
                            // value must be an IDataParameter[]; otherwise the cast throws and the
                            // catch below rolls everything back.
                            if (sqlListItem.Value != null)
                                cmd.Parameters.AddRange((IDataParameter[])sqlListItem.Value);
                            // Each statement is enlisted in tran, so a failure in any of them
                            // undoes the statements that ran before it.
                            cmd.Transaction = tran;
                            cmd.Connection = conn;
                            cmd.ExecuteNonQuery();
                        }
                        // Commit happens only after all statements succeed. The method then closes
                        // its private connection and returns true; it never returns false, because
                        // failure surfaces as an exception.
                        tran.Commit();
                        CloseConn(conn, true);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // On failure the transaction is rolled back, the private connection is closed,
                    // and the same exception object is thrown on to the caller.
                    tran.Rollback();
                    CloseConn(conn, true);
                    throw ex;
                }

            }
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="sp"></param>
        /// <returns></returns>
        public object ExecuteStoredProcedure(string sp)
        {
            // Each stored procedure overload returns the ExecuteNonQuery count boxed as object,
            // not the procedure's return value.
            int flag = 0;

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                // With CommandType.StoredProcedure, CommandText holds the procedure's name instead
                // of a SQL statement.
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = sp;
                cmd.Connection = conn;
                flag = cmd.ExecuteNonQuery();
            }

            //关闭连接
            CloseConn(conn);

            return flag;
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="sp">sql语句</param>
        /// <param name="par">参数</param>
        /// <returns></returns>
        public object ExecuteStoredProcedure(string sp, IDbDataParameter par)
        {
            int flag = 0;

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = sp;
                cmd.Connection = conn;
                // This changes the caller's parameter object: whatever Direction it had is
                // overwritten with Input.
                par.Direction = ParameterDirection.Input;
                cmd.Parameters.Add(par);
                flag = cmd.ExecuteNonQuery();
            }

            //关闭连接
            CloseConn(conn);

            return flag;
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="sp">sql语句</param>
        /// <param name="par1">输入参数列表</param>
        /// <param name="par2">输出参数列表</param>
        /// <returns></returns>
        public object ExecuteStoredProcedure(string sp, IDbDataParameter par1, IDbDataParameter par2)
        {
            int flag = 0;

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = sp;
                cmd.Connection = conn;

                //增加输入参数
                if (par1 != null)
                {
                    // par1 and par2 may each be null, and a null one is skipped. A non-null par1
                    // is forced to Input, and a non-null par2 to Output.
                    par1.Direction = ParameterDirection.Input;
                    cmd.Parameters.Add(par1);
                }

                //增加输出参数
                if (par2 != null)
                {
                    // Because the method returns only the row count, the caller reads the output
                    // value from par2.Value after the call.
                    par2.Direction = ParameterDirection.Output;
                    cmd.Parameters.Add(par2);
                }

                flag = cmd.ExecuteNonQuery();
            }

            //关闭连接
            CloseConn(conn);

            return flag;
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="sp">sql语句</param>
        /// <param name="par">参数</param>
        /// <returns></returns>
        public object ExecuteStoredProcedure(string sp, IDbDataParameter[] par)
        {
            int flag = 0;

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = sp;
                cmd.Connection = conn;

                // par must not be null, because this loop dereferences it before AddRange's null
                // check could apply. Each element is forced to Input.
                foreach (IDbDataParameter p in par)
                {
                    p.Direction = ParameterDirection.Input;
                }

                cmd.Parameters.AddRange(par);
                flag = cmd.ExecuteNonQuery();
            }

            //关闭连接
            CloseConn(conn);

            return flag;
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="sp">sql语句</param>
        /// <param name="par1">输入参数列表</param>
        /// <param name="par2">输出参数列表</param>
        /// <returns></returns>
        public object ExecuteStoredProcedure(string sp, IDbDataParameter[] par1, IDbDataParameter[] par2)
        {
            int flag = 0;

            //获取连接
            IDbConnection conn = CreatConn();

            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = sp;
                cmd.Connection = conn;

                //增加输入参数
                if (par1 != null)
                {
                    // Either array may be null and is then skipped. Input parameters are added to
                    // the command before output ones.
                    foreach (IDbDataParameter p in par1)
                    {
                        p.Direction = ParameterDirection.Input;
                    }
                    cmd.Parameters.AddRange(par1);
                }

                //增加输出参数
                if (par2 != null)
                {
                    // Output values are available on the elements of par2 once ExecuteNonQuery
                    // returns.
                    foreach (IDbDataParameter p in par2)
                    {
                        p.Direction = ParameterDirection.Output;
                    }
                    cmd.Parameters.AddRange(par2);
                }

                flag = cmd.ExecuteNonQuery();
            }

            //关闭连接
            CloseConn(conn);

            return flag;
        }

        /// <summary>
        /// 将DataReader转换为DataTable
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private DataTable ReaderToTable(IDataReader dr)
        {
            // The table's columns copy the reader's names and field types in order. Two result
            // columns with the same name make Columns.Add throw DuplicateNameException.
            DataTable dt = new DataTable();

            int cc = dr.FieldCount;//获得当前记录列数
            for (int i = 0; i < cc; i++)//创建Coulmns
            {
                dt.Columns.Add(dr.GetName(i), dr.GetFieldType(i));
            }
            // BeginLoadData turns off notifications, index upkeep and constraint checks while rows
            // are loaded; EndLoadData turns them back on.
            dt.BeginLoadData();//数据开始填充
            // One buffer serves every row: GetValues overwrites it, and LoadDataRow copies the
            // values into a new row, so the rows do not share storage.
            object[] t = new object[cc];
            while (dr.Read())
            {
                dr.GetValues(t);//取得当前记录思总和
                // This table has no primary key, so LoadDataRow always appends. Passing true marks
                // each row Unchanged, so the table reports no pending changes.
                dt.LoadDataRow(t, true);//确定是否应接受更改
            }
            // The reader is closed here, so callers cannot read any further result sets from it.
            dr.Close();
            dt.EndLoadData();//数据结束填充

            return dt;
        }

        /// <summary>
        /// 利用反射创建对象并赋值new List<T>()
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private IList<T> ReaderToList<T>(IDataReader dr)
        {
            return dr.ToList<T>();
        }

        /// <summary>
        /// ToObject reads the current row, so the reader is moved onto the first row; no row gives
        /// default(T).
        /// </summary>
        private T ReaderToObject<T>(IDataReader dr)
        {
            return dr.Read() ? dr.ToObject<T>() : default(T);
        }

    }
}
