/*
 * Checks paging and transactions on SQLite. QueryPage returns one page plus the count of all
 * matching rows. Transaction runs a map of SQL to placeholder values as one unit. BeginTransaction
 * gives an object whose queries see its own uncommitted writes until Commit or Rollback. The Ids
 * helper reduces a page of Items to their Id values for comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using SeldaVel;
using Xunit;

namespace SeldaVel.Tests
{
    public class TransactionTests
    {
        public class Item
        {
            public int Id { get; set; }
            public int Age { get; set; }
        }

        [Fact]
        public void PagesGiveTheirRowsAndTheCountOfAllRows()
        {
            SqlExe exe = Sqlite.Open();
            for (int i = 1; i <= 5; i++) exe.NonQuery("insert into T(Id,Age) values(#Id#,#Age#)", new Item { Id = i, Age = i * 10 });
            int total;

            // The arguments are page number then page size, numbered from 1: page 2 of size 2 over
            // Ids 1 to 5 gives 3 and 4.
            Assert.Equal(new[] { 3, 4 }, Ids(exe.QueryPage<Item>("select * from T order by Id", 2, 2, out total)));
            Assert.Equal(5, total);
            // Page 3 of size 2 holds only the fifth row.
            Assert.Equal(5, exe.QueryPage("select * from T order by Id", 3, 2, out total).Rows[0]["Id"]);
            Assert.Equal(5, total);
            // Age>20 keeps Ids 3, 4 and 5, so total is 3 and page 2 of size 2 holds just Id 5.
            Assert.Equal(new[] { 5 }, Ids(exe.QueryPage<Item>("select * from T where Age>#Age# order by Id", new Hashtable { { "Age", 20 } }, 2, 2, out total)));
            Assert.Equal(3, total);
            // Age>30 leaves Ids 4 and 5, which both fit on page 1 of size 10.
            Assert.Equal(2, exe.QueryPage("select * from T where Age>#Age# order by Id", 30, 1, 10, out total).Rows.Count);
            Assert.Equal(2, total);
        }

        [Fact]
        public void BatchCommitsEveryStatementOrRollsAllBack()
        {
            SqlExe exe = Sqlite.Open();
            // Each key is a statement and its value the placeholder input; null means the
            // statement takes none.
            Assert.True(exe.Transaction(new Hashtable { { "insert into T(Id) values(#Id#)", 1 }, { "insert into T(Id) values(2)", null } }));
            Assert.Equal(2, exe.QueryObject<int>("select count(*) from T"));

            // The missing table makes the batch fail, and the unchanged count of 2 shows that Id 3
            // was undone as well.
            Assert.ThrowsAny<Exception>(() => exe.Transaction(new Hashtable { { "insert into T(Id) values(#Id#)", 3 }, { "insert into Missing values(1)", null } }));
            Assert.Equal(2, exe.QueryObject<int>("select count(*) from T"));

            // Statements run in the order an OrderedDictionary keeps, and ADO.NET parameter arrays bind.
            OrderedDictionary ordered = new OrderedDictionary { { "insert into T(Id,Name) values(#Id#,'')", 3 } };
            foreach (string c in new[] { "b", "c", "d" }) ordered.Add("update T set Name=Name||'" + c + "' where Id=3", null);
            Assert.True(exe.Transaction(ordered));
            // Starting from '' and appending b, c and d in insertion order yields "bcd"; any other
            // order would give a different string.
            Assert.Equal("bcd", exe.QueryObject<string>("select Name from T where Id=3"));
            // Through Helper the values are ready-made parameter arrays rather than placeholder
            // input.
            Assert.True(exe.Helper.ExecuteTransaction(new Hashtable { { "insert into T(Id) values(@id)", new IDataParameter[] { exe.Factory.CreateDbDataParameter("@id", 4) } } }));
            Assert.Equal(4, exe.QueryObject<int>("select count(*) from T"));
        }

        [Fact]
        public void ExplicitTransactionSeesItsWorkAndKeepsOrUndoesIt()
        {
            SqlExe exe = Sqlite.Open();
            using (IMyTransaction tran = exe.BeginTransaction())
            {
                Assert.Equal(1, tran.NonQuery("insert into T(Id,Age) values(#Id#,#Age#)", new Item { Id = 1, Age = 10 }));
                Assert.Equal(10, tran.QueryObject<Item>("select * from T where Id=#Id#", 1).Age);
                Assert.Equal(1, tran.QueryObject<int>("select count(*) from T"));
                // Rollback discards the insert, so the count taken outside the transaction returns
                // to 0.
                tran.Rollback();
            }
            Assert.Equal(0, exe.QueryObject<int>("select count(*) from T"));

            using (IMyTransaction tran = exe.BeginTransaction())
            {
                tran.NonQuery("insert into T(Id) values(2)");
                Assert.Single(tran.QueryList<Item>("select * from T"));
                Assert.Single(tran.QueryList<Item>("select * from T where Id=#Id#", 2));
                Assert.Equal(1, tran.QueryTable("select * from T").Rows.Count);
                Assert.Equal(1, tran.QueryTable("select * from T where Id=#Id#", 2).Rows.Count);
                tran.Commit();
            }
            // Only Id 2 remains, since the first transaction's row was rolled back.
            Assert.Equal(2, exe.QueryObject<int>("select Id from T"));
        }

        private static int[] Ids(IList<Item> items)
        {
            return new List<Item>(items).ConvertAll(i => i.Id).ToArray();
        }
    }
}
