using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace SeldaVel
{
    /// <summary>
    /// Vendor-neutral contract for running SQL; business code calls this instead of a concrete
    /// provider, reaching the provider through Factory and the older helper through Helper.
    /// Dispose closes the instance's shared connection.
    /// </summary>
    public interface IMySqlExe : IDisposable
    {
        IFactory Factory { get; }
        ISqlHelper Helper { get; }

        //执行SQL
        //Insert Delete Update ==>int

        int ExecuteNonQuery(string sql);
        /// <summary>
        /// The single-parameter overloads let callers skip building an array for one value.
        /// </summary>
        int ExecuteNonQuery(string sql, IDbDataParameter par);
        int ExecuteNonQuery(string sql, IDbDataParameter[] par);


        //执行查询，返回数据集 Table  Reader 
        //Select

        IDataReader ExecuteReader(string sql);
        IDataReader ExecuteReader(string sql, IDbDataParameter par);
        IDataReader ExecuteReader(string sql, IDbDataParameter[] par);


        DataTable ExecuteTable(string sql);
        /// <summary>
        /// ExecuteTable takes the wider IDataParameter while its siblings take IDbDataParameter; an
        /// IDbDataParameter[] still converts to IDataParameter[] through array covariance.
        /// </summary>
        DataTable ExecuteTable(string sql, IDataParameter par);
        DataTable ExecuteTable(string sql, IDataParameter[] par);



        object ExecuteScalar(string sql);
        object ExecuteScalar(string sql, IDbDataParameter par);
        object ExecuteScalar(string sql, IDbDataParameter[] par);

        object ExecuteStoredProcedure(string sp);
        object ExecuteStoredProcedure(string sp, IDbDataParameter par);
        object ExecuteStoredProcedure(string sp, IDbDataParameter par1, IDbDataParameter par2);
        object ExecuteStoredProcedure(string sp, IDbDataParameter[] par);
        /// <summary>
        /// Two parameter arrays are taken separately, so callers need not merge them into one array
        /// first.
        /// </summary>
        object ExecuteStoredProcedure(string sp, IDbDataParameter[] par1, IDbDataParameter[] par2);



        /// <summary>
        /// StoredProcedurParameter overloads sit beside the ADO.NET ones so procedures can be
        /// called without provider parameter types.
        /// </summary>
        object ExecuteStoredProcedure(string sp, StoredProcedurParameter par);
        object ExecuteStoredProcedure(string sp, StoredProcedurParameter par1, StoredProcedurParameter par2);

        object ExecuteStoredProcedure(string sp, StoredProcedurParameter[] par);
        object ExecuteStoredProcedure(string sp, StoredProcedurParameter[] par1, StoredProcedurParameter[] par2);


        #region sql语句带参数的操作

        //执行操作
        int NonQuery(String sql);

        /// <summary>
        /// Here para is a plain object rather than provider parameters; ParamType lists the shapes
        /// it may take.
        /// </summary>
        int NonQuery(String sql, object para);

        T QueryObject<T>(string sql);
        T QueryObject<T>(string sql, object para);



        IList<T> QueryList<T>(String sql);
        IList<T> QueryList<T>(String sql, object para);



        DataTable QueryTable(String sql);
        DataTable QueryTable(String sql, object para);


        #endregion

        #region 分页查询

        /// <summary>
        /// totalCount is an out value, so one call returns both the page rows and the count of all
        /// matching rows.
        /// </summary>
        IList<T> QueryPage<T>(string sql, int pageIndex, int pageSize, out int totalCount);
        DataTable QueryPage(string sql, int pageIndex, int pageSize, out int totalCount);
        IList<T> QueryPage<T>(string sql, object para, int pageIndex, int pageSize, out int totalCount);
        DataTable QueryPage(string sql, object para, int pageIndex, int pageSize, out int totalCount);


        #endregion

        #region 动态生成分页语句
        //动态生成分页语句
        string CreateSqlPageTag(SqlRequest sqlRequest, int pageIndex, int pageSize);

        //动态生成SQL统计语句
        string CreateSqlCountTag(SqlRequest sqlRequest);

        #endregion


        #region SQL事务
        /// <summary>
        /// Each entry is one statement to run as a single unit, in the dictionary's order (an
        /// OrderedDictionary keeps it); on an error all roll back and the error is thrown.
        /// </summary>
        bool Transaction(IDictionary sqlList);
        #endregion

        //得到运行的SQL语句
        SqlRequest GetRunSqlRequest(string sql);
        /// <summary>
        /// Gives back the SqlRequest built from sql and para, so the generated statement can be
        /// seen without running it.
        /// </summary>
        SqlRequest GetRunSqlRequest(string sql, object para);
    }
}
