/*
 * Copies the shipped App_Data database to a temp file and has eight concurrent workers insert 100
 * Msg rows each through one ISqlExe. It then checks that no row was lost.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SeldaVel;
using Test;
using Xunit;

namespace SeldaVel.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void EightWorkersInsertTheirMessagesIntoTheShippedDatabase()
        {
            string file = Sqlite.NewFile();
            File.Copy(Path.Combine(AppContext.BaseDirectory, "App_Data/db.db"), file);
            ISqlExe sqlexe = new SqlExe(DbType.Sqlite, string.Format(@"Data Source={0};", file));

            // The workers start together, as the program's do, so they open the shared connection at once.
            Barrier start = new Barrier(8);
            // LongRunning gives each worker its own thread, so all eight can wait at the barrier
            // together without depending on thread-pool growth.
            Task[] workers = Enumerable.Range(0, 8).Select(worker => Task.Factory.StartNew(() =>
            {
                start.SignalAndWait();
                for (int k = 0; k < 100; k++)
                {
                    string sql = "insert into Msg(Id,Content,Name,CreateTime) values(#Id#,#Content#,#Name#,#CreateTime#)";
                    sqlexe.NonQuery(sql, new Msg() { Id = Guid.NewGuid().ToString("N"), Content = "这里是内容", Name = worker + "姓名" + k, CreateTime = DateTime.Now });
                }
            }, TaskCreationOptions.LongRunning)).ToArray();
            Task.WaitAll(workers);

            Assert.Equal(800, sqlexe.QueryObject<int>("select count(*) from Msg"));
            // Names are built as worker + 姓名 + k, and of workers 0 to 7 only worker 7 yields names
            // starting with 7, so exactly its 100 rows match.
            Assert.Equal(100, sqlexe.QueryObject<int>("select count(*) from Msg where Name like '7姓名%'"));
        }
    }
}
