/*
 * SqlRequest is a read-only public view over an internal RequestScope. Its constructor runs the
 * placeholder parsing once, and its properties expose the original SQL and parameter object, the
 * rewritten SqlTag and the SqlPara array. SqlBuilder offers static shortcuts that callers use
 * instead of the constructors.
 */
using System;

namespace SeldaVel
{
    public class SqlRequest
    {
        public IFactory Factory
        {
            get { return sqlScope.Factory; }
        }
        public string Sql
        {
            get { return sqlScope.Sql; }
        }
        public object Para
        {
            get { return sqlScope.Para; }
        }
        public string SqlTag
        {
            get { return sqlScope.SqlTag; }
        }
        /// <summary>
        /// Null when no parameter object was given or the SQL has no placeholders.
        /// </summary>
        public System.Data.IDbDataParameter[] SqlPara
        {
            get { return sqlScope.DataParameters; }
        }


        private RequestScope sqlScope = null;

        public SqlRequest(IFactory factory, string sql)
        {
            this.InitSqlScope(factory, sql, null);
        }
        public SqlRequest(IFactory factory, string sql, Object para)
        {
            this.InitSqlScope(factory, sql, para);
        }

        private void InitSqlScope(IFactory factory, string sql, Object para)
        {
            sqlScope = new RequestScope(factory, sql, para);
        }
    }

    public class SqlBuilder
    {
        public static SqlRequest GetSqlRequest(IFactory factory, string sql)
        {
            return new SqlRequest(factory, sql);
        }

        public static SqlRequest GetSqlRequest(IFactory factory, string sql, object para)
        {
            return new SqlRequest(factory, sql, para);
        }
    }
}
