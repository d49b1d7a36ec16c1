/*
 * Declares a SQL helper contract covering connection creation and closing, plus calls that return
 * affected row counts, tables, readers, scalars, mapped objects or lists, stored-procedure
 * results, and a batch transaction. IMySqlExe exposes an instance through its Helper property, and
 * both contracts share the IFactory type for their Factory member.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

namespace SeldaVel
{
    /// <summary>
    /// 已经作废,要用 ISqlExe
    /// </summary>
    public interface ISqlHelper : IDisposable
    {
        IFactory Factory { get; }

        /// <summary>
        /// isClose defaults to false, so a plain call may leave the connection open; pass true to
        /// close it.
        /// </summary>
        void CloseConn(IDbConnection conn, bool isClose = false);
        /// <summary>
        /// isNew defaults to false, so a plain call passes false; what either value does is left to
        /// the implementing class.
        /// </summary>
        IDbConnection CreatConn(bool isNew = false);


        //执行SQL
        //Insert Delete Update ==>int

        int ExecuteNonQuery(string sql);
        int ExecuteNonQuery(string sql, IDbDataParameter par);
        int ExecuteNonQuery(string sql, IDbDataParameter[] par);


        //执行查询，返回数据集 Table  Reader 
        //Select

        DataTable ExecuteTable(string sql);
        /// <summary>
        /// These overloads take the wider IDataParameter, which IDbDataParameter derives from,
        /// while the non-query and stored-procedure overloads here require IDbDataParameter.
        /// </summary>
        DataTable ExecuteTable(string sql, IDataParameter par);
        DataTable ExecuteTable(string sql, IDataParameter[] par);



        IDataReader ExecuteReader(string sql);
        IDataReader ExecuteReader(string sql, IDataParameter par);
        IDataReader ExecuteReader(string sql, IDataParameter[] par);


        object ExecuteScalar(string sql);
        object ExecuteScalar(string sql, IDataParameter par);
        object ExecuteScalar(string sql, IDataParameter[] par);




        T ExecuteObject<T>(string sql);
        T ExecuteObject<T>(string sql, IDataParameter par);
        T ExecuteObject<T>(string sql, IDataParameter[] par);


        /// <summary>
        /// IMySqlExe has no members named ExecuteObject or ExecuteList; its nearest counterparts
        /// are QueryObject&lt;T&gt; and QueryList&lt;T&gt;, which take an object parameter rather
        /// than data parameters.
        /// </summary>
        IList<T> ExecuteList<T>(string sql);
        IList<T> ExecuteList<T>(string sql, IDataParameter par);
        IList<T> ExecuteList<T>(string sql, IDataParameter[] par);



        object ExecuteStoredProcedure(string sp);
        object ExecuteStoredProcedure(string sp, IDbDataParameter par);
        object ExecuteStoredProcedure(string sp, IDbDataParameter par1, IDbDataParameter par2);
        object ExecuteStoredProcedure(string sp, IDbDataParameter[] par);
        object ExecuteStoredProcedure(string sp, IDbDataParameter[] par1, IDbDataParameter[] par2);



        //执行事务

        bool ExecuteTransaction(IDictionary sqlList);
    }
}
