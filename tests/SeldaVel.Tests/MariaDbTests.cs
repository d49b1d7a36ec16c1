/*
 * Runs stored procedures and paging against a MariaDB server. Open fails at once without a
 * connection string, then rebuilds the Log table and four procedures. Each test calls them with
 * ADO.NET parameters or with StoredProcedurParameter and checks both the outputs and the rows
 * written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SeldaVel;
using Xunit;

namespace SeldaVel.Tests
{
    /// <summary>
    /// Runs on the MariaDB server that tests/run.sh starts and names in SELDAVEL_MYSQL.
    /// </summary>
    public class MariaDbTests
    {
        private static SqlExe Open()
        {
            string connectionString = Environment.GetEnvironmentVariable("SELDAVEL_MYSQL");
            Assert.False(string.IsNullOrEmpty(connectionString), "SELDAVEL_MYSQL is not set: run the tests with tests/run.sh");
            SqlExe exe = new SqlExe("mysql", connectionString);
            // Emptying Log on every open lets each test expect exact contents, since the table
            // outlives a run.
            exe.ExecuteNonQuery("create table if not exists Log(V int)");
            exe.ExecuteNonQuery("delete from Log");
            // "create or replace" lets Open run again on a server that already has the procedures.
            exe.ExecuteNonQuery("create or replace procedure sp_clear() begin delete from Log; end");
            exe.ExecuteNonQuery("create or replace procedure sp_log(in a int) begin insert into Log values(a); end");
            exe.ExecuteNonQuery("create or replace procedure sp_add(in a int, out b int) begin insert into Log values(a); set b = a + 1; end");
            exe.ExecuteNonQuery("create or replace procedure sp_sum(in a int, in b int, out s int, out d int) begin set s = a + b; set d = a - b; end");
            return exe;
        }

        [Fact]
        public void ProceduresTakeInputsAndHandBackOutputsThroughAdoNetParameters()
        {
            SqlExe exe = Open();
            exe.ExecuteStoredProcedure("sp_log", exe.Factory.CreateDbDataParameter("@a", 1));
            exe.ExecuteStoredProcedure("sp_log", new[] { exe.Factory.CreateDbDataParameter("@a", 2) });
            // The output parameter starts with a null value; sp_add writes a+1 into it, so passing
            // 3 gives 4.
            IDbDataParameter output = exe.Factory.CreateDbDataParameter("@b", null);
            exe.ExecuteStoredProcedure("sp_add", exe.Factory.CreateDbDataParameter("@a", 3), output);
            Assert.Equal(4, Convert.ToInt32(output.Value));
            // Only the two sp_log calls and the sp_add call inserted rows, giving 1, 2 and 3.
            Assert.Equal(new[] { 1, 2, 3 }, exe.QueryList<int>("select V from Log order by V"));

            IDbDataParameter[] outputs = { exe.Factory.CreateDbDataParameter("@s", null), exe.Factory.CreateDbDataParameter("@d", null) };
            // With a=7 and b=2, sp_sum sets s=9 and d=5, which are read back in the order the
            // outputs array lists them.
            exe.ExecuteStoredProcedure("sp_sum", new[] { exe.Factory.CreateDbDataParameter("@a", 7), exe.Factory.CreateDbDataParameter("@b", 2) }, outputs);
            Assert.Equal(new[] { 9, 5 }, new[] { Convert.ToInt32(outputs[0].Value), Convert.ToInt32(outputs[1].Value) });

            exe.ExecuteStoredProcedure("sp_clear");
            // sp_clear deletes every Log row, so the count falls to 0.
            Assert.Equal(0, exe.QueryObject<int>("select count(*) from Log"));
        }

        [Fact]
        public void ProceduresTakeInputsAndHandBackOutputsThroughStoredProcedurParameters()
        {
            SqlExe exe = Open();
            exe.ExecuteStoredProcedure("sp_log", new StoredProcedurParameter("@a", 1));
            exe.ExecuteStoredProcedure("sp_log", new[] { new StoredProcedurParameter("@a", 2) });
            // The output here uses the three-argument form, while the sp_sum outputs below are
            // given only a name.
            StoredProcedurParameter output = new StoredProcedurParameter("@b", null, 4);
            exe.ExecuteStoredProcedure("sp_add", new StoredProcedurParameter("@a", 3), output);
            Assert.Equal(4, Convert.ToInt32(output.Value));
            Assert.Equal(new[] { 1, 2, 3 }, exe.QueryList<int>("select V from Log order by V"));

            StoredProcedurParameter[] outputs = { new StoredProcedurParameter("@s"), new StoredProcedurParameter("@d") };
            exe.ExecuteStoredProcedure("sp_sum", new[] { new StoredProcedurParameter("@a", 7), new StoredProcedurParameter("@b", 2) }, outputs);
            Assert.Equal(new[] { 9, 5 }, new[] { Convert.ToInt32(outputs[0].Value), Convert.ToInt32(outputs[1].Value) });
        }

        [Fact]
        public void PagesUseTheMysqlPagingTemplate()
        {
            SqlExe exe = Open();
            // Inserts the values 1 to 5, each through the #Val# placeholder.
            for (int i = 1; i <= 5; i++) exe.NonQuery("insert into Log values(#Val#)", i);
            int total;
            // total counts every row the query matches, 5, while a page of two after the first two
            // rows holds 3 and 4.
            Assert.Equal(new[] { 3, 4 }, exe.QueryPage<int>("select V from Log order by V", 2, 2, out total));
            Assert.Equal(5, total);
            // The #Val# filter V>2 keeps 3, 4 and 5, so total is 3 and the second page of two
            // holds only 5.
            Assert.Equal(5, Convert.ToInt32(exe.QueryPage("select V from Log where V>#Val# order by V", 2, 2, 2, out total).Rows[0]["V"]));
            Assert.Equal(3, total);
        }
    }
}
