using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace SeldaVel
{
    /// <summary>
    /// Holds one connection, transaction and command for a unit of work; callers should Commit or
    /// Rollback, then Dispose to release them.
    /// </summary>
    public interface IMyTransaction
        : IDisposable
    {
        /// <summary>
        /// 数据工厂
        /// </summary>
        IFactory Factory { get; }

        /// <summary>
        /// 连接对象
        /// </summary>
        IDbConnection Connection { get; }

        /// <summary>
        /// 事务对象
        /// </summary>
        IDbTransaction Transaction { get; }

        /// <summary>
        /// 命令对象
        /// </summary>
        IDbCommand Command { get; }

        /// <summary>
        /// 提交事务   
        /// </summary>
        void Commit();

        /// <summary>
        /// 回滚事务
        /// </summary>
        void Rollback();

        /// <summary>
        /// 执行ddl语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>有几行记录被影响</returns>
        int NonQuery(String sql);

        /// <summary>
        /// 执行ddl语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="para">传入实体类对象</param>
        /// <returns>有几行记录被影响</returns>
        int NonQuery(String sql, object para);

        /// <summary>
        /// 根据查询得到实体
        /// </summary>
        /// <typeparam name="T">实体类</typeparam>
        /// <param name="sql">sql语句</param>
        T QueryObject<T>(String sql);

        /// <summary>
        /// 根据查询得到实体
        /// </summary>
        /// <typeparam name="T">实体类</typeparam>
        /// <param name="sql">sql语句</param>
        /// <param name="para">传入实体类对象</param>
        T QueryObject<T>(string sql, object para);

        /// <summary>
        /// 根据查询得到集合
        /// </summary>
        /// <typeparam name="T">实体类</typeparam>
        /// <param name="sql">sql语句</param>
        IList<T> QueryList<T>(String sql);

        /// <summary>
        /// 根据查询得到集合
        /// </summary>
        /// <typeparam name="T">实体类</typeparam>
        /// <param name="sql">sql语句</param>
        IList<T> QueryList<T>(String sql, object para);


        /// <summary>
        /// 根据查询得到DataTable
        /// </summary>
        /// <param name="sql">sql语句</param>
        DataTable QueryTable(string sql);

        /// <summary>
        /// 根据查询得到DataTable
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="para">传入实体类对象</param>
        DataTable QueryTable(String sql, object para);

    }
}
