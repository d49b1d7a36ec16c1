/*
 * Turns SQL text plus an optional parameter object into a SqlRequest via SqlBuilder, then hands
 * the resulting SQL and IDbDataParameter array to ISqlHelper. Query methods without a parameter
 * object skip the placeholder step and pass the SQL to the helper as written. Paged queries build
 * two statements from one request, a page statement from the factory's QueryPageTag template and a
 * count(*) wrapper, and run both. Stored-procedure overloads that take StoredProcedurParameter
 * convert them through the factory and copy the values of the second group back after the call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;

namespace SeldaVel
{
    public class MySqlExe : IMySqlExe
    {

        public MySqlExe(string providerName, string connectionString)
        {
            // A null or empty provider name is rejected before any Factory or SqlHelper is
            // created. The connection string is not checked here.
            if (string.IsNullOrEmpty(providerName)) throw new Exception("驱动设置错误");
            this.Factory = new Factory(providerName, connectionString);
            this.Helper = new SqlHelper(Factory);
        }


        public IFactory Factory { get; private set; }
        public ISqlHelper Helper { get; private set; }

        /// <summary>
        /// Disposing releases only the helper; the Factory holds no connection of its own.
        /// </summary>
        public void Dispose()
        {
            Helper.Dispose();
        }

        /// <summary>
        /// Runs every statement in sqlList inside one helper transaction. Each key is SQL text and
        /// each value is its parameter object, or null for a statement with no placeholders.
        /// Statements are queued in the order the dictionary enumerates them.
        /// </summary>
        public bool Transaction(IDictionary sqlList)
        {
            OrderedDictionary requestList = new OrderedDictionary();

            foreach (DictionaryEntry entry in sqlList)
            {
                string key = entry.Key.ToString();
                object value = entry.Value;
                // A null value builds the request without binding, so the key's SQL passes through
                // with any placeholders left as written.
                var sqlrequest = (value == null ? SqlBuilder.GetSqlRequest(Factory, key) : SqlBuilder.GetSqlRequest(Factory, key, value));

                // Entries are keyed by the final SQL text, so two entries that resolve to the same
                // SQL make OrderedDictionary.Add throw an ArgumentException before anything runs.
                requestList.Add(sqlrequest.SqlTag, sqlrequest.SqlPara);
            }
            return Helper.ExecuteTransaction(requestList);
        }


        public int NonQuery(string sql)
        {
            return Helper.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Placeholders in sql are resolved from para first. The helper then receives the rewritten
        /// SQL and the generated parameter array, which is null when para is null or sql has no
        /// placeholders.
        /// </summary>
        public int NonQuery(string sql, object para)
        {
            var sqlrequest = SqlBuilder.GetSqlRequest(Factory, sql, para);
            return Helper.ExecuteNonQuery(sqlrequest.SqlTag, sqlrequest.SqlPara);
        }


        public T QueryObject<T>(string sql)
        {
            return Helper.ExecuteObject<T>(sql);
        }

        public IList<T> QueryList<T>(string sql)
        {
            return Helper.ExecuteList<T>(sql);
        }

        public DataTable QueryTable(string sql)
        {
            return Helper.ExecuteTable(sql);
        }

        public T QueryObject<T>(string sql, object para)
        {
            var sqlrequest = SqlBuilder.GetSqlRequest(Factory, sql, para);
            return Helper.ExecuteObject<T>(sqlrequest.SqlTag, sqlrequest.SqlPara);
        }

        public IList<T> QueryList<T>(string sql, object para)
        {
            var sqlrequest = SqlBuilder.GetSqlRequest(Factory, sql, para);
            return Helper.ExecuteList<T>(sqlrequest.SqlTag, sqlrequest.SqlPara);
        }

        public DataTable QueryTable(string sql, object para)
        {
            var sqlrequest = SqlBuilder.GetSqlRequest(Factory, sql, para);
            return Helper.ExecuteTable(sqlrequest.SqlTag, sqlrequest.SqlPara);

        }

        /// <summary>
        /// All four QueryPage overloads delegate to a private helper that runs the page query first
        /// and the count query second. totalCount therefore comes from a separate round trip and is
        /// not read from the page result.
        /// </summary>
        public DataTable QueryPage(string sql, int pageIndex, int pageSize, out int totalCount)
        {
            totalCount = 0;
            return this.BaseQueryPageTable(sql, pageIndex, pageSize, out totalCount);
        }


        public IList<T> QueryPage<T>(string sql, int pageIndex, int pageSize, out int totalCount)
        {
            totalCount = 0;
            return this.BaseQueryPageList<T>(sql, pageIndex, pageSize, out totalCount);
        }


        public DataTable QueryPage(string sql, object para, int pageIndex, int pageSize, out int totalCount)
        {
            totalCount = 0;
            return this.BaseQueryPageTable(sql, para, pageIndex, pageSize, out totalCount);
        }


        public IList<T> QueryPage<T>(string sql, object para, int pageIndex, int pageSize, out int totalCount)
        {
            totalCount = 0;
            return this.BaseQueryPageList<T>(sql, para, pageIndex, pageSize, out totalCount);

        }

        /// <summary>
        /// Without a parameter object the request keeps the SQL unchanged, so both generated
        /// statements run without parameters.
        /// </summary>
        private DataTable BaseQueryPageTable(string sql, int pageIndex, int pageSize, out int totalCount)
        {
            SqlRequest request = SqlBuilder.GetSqlRequest(Factory, sql);

            string pagesql = this.CreateSqlPageTag(request, pageIndex, pageSize);
            var rs = Helper.ExecuteTable(pagesql);
            // The count wraps the unpaged SqlTag, not the page statement, so totalCount covers
            // every matching row rather than only the current page.
            string countsql = this.CreateSqlCountTag(request);

            totalCount = Helper.ExecuteObject<int>(countsql);
            return rs;
        }


        private IList<T> BaseQueryPageList<T>(string sql, int pageIndex, int pageSize, out int totalCount)
        {

            SqlRequest request = SqlBuilder.GetSqlRequest(Factory, sql);

            string pagesql = this.CreateSqlPageTag(request, pageIndex, pageSize);
            var rs = Helper.ExecuteList<T>(pagesql);
            string countsql = this.CreateSqlCountTag(request);

            totalCount = Helper.ExecuteObject<int>(countsql);
            return rs;
        }

        private DataTable BaseQueryPageTable(string sql, object para, int pageIndex, int pageSize, out int totalCount)
        {

            SqlRequest request = SqlBuilder.GetSqlRequest(Factory, sql, para);
            string pagesql = this.CreateSqlPageTag(request, pageIndex, pageSize);
            // The same SqlPara array is supplied to both the page statement and the count
            // statement. Both embed the identical rewritten SqlTag and so reference the same
            // parameter names.
            var rs = Helper.ExecuteTable(pagesql, request.SqlPara);
            string countsql = this.CreateSqlCountTag(request);
            totalCount = Helper.ExecuteObject<int>(countsql, request.SqlPara);
            return rs;
        }

        private IList<T> BaseQueryPageList<T>(string sql, object para, int pageIndex, int pageSize, out int totalCount)
        {

            SqlRequest request = SqlBuilder.GetSqlRequest(Factory, sql, para);
            string pagesql = this.CreateSqlPageTag(request, pageIndex, pageSize);
            var rs = Helper.ExecuteList<T>(pagesql, request.SqlPara);
            string countsql = this.CreateSqlCountTag(request);
            totalCount = Helper.ExecuteObject<int>(countsql, request.SqlPara);
            return rs;
        }





        /// <summary>
        /// Fills the provider's paging template by plain text replacement of {sqlTag}, {pageIndex},
        /// {pageSize}, {pageStart} and {pageEnd}. With pageIndex 3 and pageSize 10, pageStart
        /// becomes (3 - 1) * 10 = 20 and pageEnd becomes 3 * 10 = 30, so pageIndex is 1-based.
        /// Being virtual, it can be overridden.
        /// </summary>
        public virtual string CreateSqlPageTag(SqlRequest sqlRequest, int pageIndex, int pageSize)
        {
            string pageSqlPatten = sqlRequest.Factory.QueryPageTag;
            // When the provider has no template, the unpaged SQL is returned and the "page" query
            // returns every row.
            if (!string.IsNullOrEmpty(pageSqlPatten))
                return pageSqlPatten
                    .Replace("{sqlTag}", sqlRequest.SqlTag)
                    .Replace("{pageIndex}", pageIndex.ToString())
                    .Replace("{pageSize}", pageSize.ToString())
                    .Replace("{pageStart}", ((pageIndex - 1) * pageSize).ToString())
                    .Replace("{pageEnd}", (pageIndex * pageSize).ToString());
            else
                return sqlRequest.SqlTag;
        }


        /// <summary>
        /// Wraps the SqlTag as a derived table aliased talretec. For example, "select id from t"
        /// becomes "select count(*) from (select id from t) talretec".
        /// </summary>
        public virtual string CreateSqlCountTag(SqlRequest sqlRequest)
        {
            return string.Format("select count(*) from ({0}) talretec", sqlRequest.SqlTag);
        }

        /// <summary>
        /// The Execute* overloads below pass SQL and ready-made ADO.NET parameters straight to the
        /// helper, with no placeholder processing.
        /// </summary>
        public int ExecuteNonQuery(string sql)
        {
            return Helper.ExecuteNonQuery(sql);
        }

        public int ExecuteNonQuery(string sql, IDbDataParameter par)
        {
            return Helper.ExecuteNonQuery(sql, par);
        }

        public int ExecuteNonQuery(string sql, IDbDataParameter[] par)
        {
            return Helper.ExecuteNonQuery(sql, par);
        }

        public IDataReader ExecuteReader(string sql)
        {
            return Helper.ExecuteReader(sql);
        }

        public IDataReader ExecuteReader(string sql, IDbDataParameter par)
        {
            return Helper.ExecuteReader(sql, par);
        }

        public IDataReader ExecuteReader(string sql, IDbDataParameter[] par)
        {
            return Helper.ExecuteReader(sql, par);
        }

        public DataTable ExecuteTable(string sql)
        {
            return Helper.ExecuteTable(sql);
        }

        public DataTable ExecuteTable(string sql, IDataParameter par)
        {
            return Helper.ExecuteTable(sql, par);
        }

        public DataTable ExecuteTable(string sql, IDataParameter[] par)
        {
            return Helper.ExecuteTable(sql, par);
        }

        public object ExecuteScalar(string sql)
        {
            return Helper.ExecuteScalar(sql);
        }

        public object ExecuteScalar(string sql, IDbDataParameter par)
        {
            return Helper.ExecuteScalar(sql, par);
        }

        public object ExecuteScalar(string sql, IDbDataParameter[] par)
        {
            return Helper.ExecuteScalar(sql, par);
        }

        public object ExecuteStoredProcedure(string sp)
        {
            return Helper.ExecuteStoredProcedure(sp);
        }
        public object ExecuteStoredProcedure(string sp, IDbDataParameter par)
        {
            return Helper.ExecuteStoredProcedure(sp, par);
        }

        public object ExecuteStoredProcedure(string sp, IDbDataParameter par1, IDbDataParameter par2)
        {
            return Helper.ExecuteStoredProcedure(sp, par1, par2);
        }

        public object ExecuteStoredProcedure(string sp, IDbDataParameter[] par)
        {
            return Helper.ExecuteStoredProcedure(sp, par);
        }
        public object ExecuteStoredProcedure(string sp, IDbDataParameter[] par1, IDbDataParameter[] par2)
        {
            return Helper.ExecuteStoredProcedure(sp, par1, par2);
        }
        /// <summary>
        /// Only the name and value are converted. Size on par is not passed on, and the parameter's
        /// value is not read back after the call.
        /// </summary>
        public object ExecuteStoredProcedure(string sp, StoredProcedurParameter par)
        {
            IDbDataParameter par1 = Factory.CreateDbDataParameter(par.ParameterName, par.Value);
            return Helper.ExecuteStoredProcedure(sp, par1);
        }
        /// <summary>
        /// par2 is treated as the returned parameter. Its Size is set on the created parameter, and
        /// after execution its Value is overwritten with whatever dbPar2 holds, so the caller reads
        /// the result from the same StoredProcedurParameter instance.
        /// </summary>
        public object ExecuteStoredProcedure(string sp, StoredProcedurParameter par1, StoredProcedurParameter par2)
        {
            IDbDataParameter dbPar1 = Factory.CreateDbDataParameter(par1.ParameterName, par1.Value);
            IDbDataParameter dbPar2 = Factory.CreateDbDataParameter(par2.ParameterName, par2.Value);
            dbPar2.Size = par2.Size;
            var rs = Helper.ExecuteStoredProcedure(sp, dbPar1, dbPar2);
            par2.Value = dbPar2.Value;
            return rs;
        }

        /// <summary>
        /// Converts each entry by name and value, in the same order. Size is not carried over and
        /// values are not copied back.
        /// </summary>
        public object ExecuteStoredProcedure(string sp, StoredProcedurParameter[] par)
        {
            IDbDataParameter[] pars = new IDbDataParameter[par.Length];
            for (int i = 0; i < par.Length; i++)
            {
                pars[i] = Factory.CreateDbDataParameter(par[i].ParameterName, par[i].Value);
            }
            return Helper.ExecuteStoredProcedure(sp, pars);
        }

        /// <summary>
        /// The first array supplies inputs. Each entry of the second array also gets its Size and,
        /// after the call, has its Value replaced by the matching created parameter's value, index
        /// for index.
        /// </summary>
        public object ExecuteStoredProcedure(string sp, StoredProcedurParameter[] par1, StoredProcedurParameter[] par2)
        {
            IDbDataParameter[] pars1 = new IDbDataParameter[par1.Length];
            for (int i = 0; i < par1.Length; i++)
            {
                pars1[i] = Factory.CreateDbDataParameter(par1[i].ParameterName, par1[i].Value);
            }
            IDbDataParameter[] pars2 = new IDbDataParameter[par2.Length];
            for (int i = 0; i < par2.Length; i++)
            {
                pars2[i] = Factory.CreateDbDataParameter(par2[i].ParameterName, par2[i].Value);
                pars2[i].Size = par2[i].Size;
            }
            var rs = Helper.ExecuteStoredProcedure(sp, pars1, pars2);
            for (int i = 0; i < pars2.Length; i++)
            {
                par2[i].Value = pars2[i].Value;
            }
            return rs;
        }

        /// <summary>
        /// Builds the request that the query methods would run, without executing it, so the
        /// rewritten SqlTag and SqlPara can be inspected.
        /// </summary>
        public SqlRequest GetRunSqlRequest(string sql)
        {
            return SqlBuilder.GetSqlRequest(Factory, sql);
        }

        public SqlRequest GetRunSqlRequest(string sql, object para)
        {
            return SqlBuilder.GetSqlRequest(Factory, sql, para);
        }

    }
}
