/*
 * Runs a concurrent insert test against a SQLite file at App_Data/db.db under the application base
 * directory. One SqlExe instance is shared by eight thread-pool work items; each inserts 100 Msg
 * rows with fresh GUID ids and prints its start, end, total and average time.
 */
using System;

using SeldaVel;
using Test;
using System.Threading;

namespace Test
{
    class Program
    {
        static void Main(string[] args)
        {
            string connectionString = string.Format(@"Data Source={0};", AppDomain.CurrentDomain.BaseDirectory + "App_Data/db.db");

            ISqlExe sqlexe = new SqlExe(DbType.Sqlite, connectionString);
            var random = Random.Shared;

            WaitCallback wait = null;
            for (int i = 0; i < 8; i++)
            {
                // Copies i so each work item keeps its own 0–7 Name prefix.
                int worker = i;
                wait = op =>
                  {
                      // The printed label is random 0–99, not worker, so labels may repeat.
                      int id = random.Next(100);
                      DateTime start = DateTime.Now;
                      Console.WriteLine("线程{0}开始时间;{1}", id, start);
                      for (int k = 0; k < 100; k++)
                      {
                          string sql = "insert into Msg(Id,Content,Name,CreateTime) values(#Id#,#Content#,#Name#,#CreateTime#)";
                          Msg model = new Msg()
                          {
                              Id = Guid.NewGuid().ToString("N"),
                              Content = "这里是内容",
                              Name = worker + "姓名" + k,
                              CreateTime = DateTime.Now
                          };
                          sqlexe.NonQuery(sql, model);
                      }
                      DateTime end = DateTime.Now;
                      Console.WriteLine("线程{0}结束时间;{1}", id, end);
                      Console.WriteLine();
                      // Average is elapsed seconds over 100 inserts, e.g. 2.5 s gives 0.025 s.
                      Console.WriteLine("线程{0}耗时:{1}-{2}={3}，平均耗时:{4}", id, start, end, (end - start).TotalSeconds, (end - start).TotalSeconds / 100.0);
                  };
                ThreadPool.QueueUserWorkItem(wait);
            }
            // Pool threads are background threads, so Main waits here to keep them running.
            Console.ReadKey();
        }
    }
}
