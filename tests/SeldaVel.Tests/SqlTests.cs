/*
 * Exercises SqlExe against SQLite in two ways. The first test runs raw SQL with ADO.NET parameters
 * through both the executor and its Helper, and checks that the shared connection is reused after
 * it is closed or disposed. The second covers the placeholder syntax, where #name# binds a
 * parameter and $name$ pastes text. Placeholder values come from objects, hashtables,
 * dictionaries, arrays, lists or a single scalar, and the final table check proves that each
 * insert landed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using SeldaVel;
using Test;
using Xunit;

namespace SeldaVel.Tests
{
    public class SqlTests
    {
        public class Row
        {
            public int Id { get; set; }
            /// <summary>
            /// Name is a field, not a property, yet row 1 is stored as "class", so placeholder
            /// lookup reads public fields too.
            /// </summary>
            public string Name;
            public SexEnum Sex { get; set; }
        }

        [Fact]
        public void PlainSqlRunsWithNoneOneOrSeveralParameters()
        {
            SqlExe exe = Sqlite.Open();
            Assert.Equal(1, exe.ExecuteNonQuery("insert into T(Id,Name) values(1,'a')"));
            Assert.Equal(1, exe.ExecuteNonQuery("insert into T(Id,Name) values(@id,'b')", exe.Factory.CreateDbDataParameter("@id", 2)));
            Assert.Equal(1, exe.Helper.ExecuteNonQuery("insert into T(Id,Name) values(@id,@name)",
                new[] { exe.Factory.CreateDbDataParameter("@id", 3), exe.Factory.CreateDbDataParameter("@name", "c") }));

            // SQLite returns count(*) as a 64-bit integer, hence 3L rather than 3.
            Assert.Equal(3L, exe.ExecuteScalar("select count(*) from T"));
            Assert.Equal("b", exe.Helper.ExecuteScalar("select Name from T where Id=@id", exe.Factory.CreateDbDataParameter("@id", 2)));
            Assert.Equal(2, exe.ExecuteTable("select * from T where Id>@id", exe.Factory.CreateDbDataParameter("@id", 1)).Rows.Count);
            Assert.Equal(3, exe.Helper.ExecuteTable("select * from T").Rows.Count);

            List<object> names = new List<object>();
            using (IDataReader dr = exe.ExecuteReader("select Name from T where Id>=@a and Id<=@b order by Id",
                new[] { exe.Factory.CreateDbDataParameter("@a", 2), exe.Factory.CreateDbDataParameter("@b", 3) }))
            {
                while (dr.Read()) names.Add(dr[0]);
            }
            Assert.Equal(new object[] { "b", "c" }, names);

            // A closed shared connection is opened anew; Dispose closes it, and the next call opens another.
            IDbConnection conn = exe.Helper.CreatConn();
            // Closing the connection here sets up the reopen that the next call checks.
            exe.Helper.CloseConn(conn, true);
            Assert.Equal(3L, exe.ExecuteScalar("select count(*) from T"));
            conn = exe.Helper.CreatConn();
            exe.Dispose();
            Assert.Throws<ObjectDisposedException>(() => conn.State);
            Assert.Equal(3L, exe.ExecuteScalar("select count(*) from T"));
        }

        [Fact]
        public void PlaceholdersBindAsParametersOrPasteAsText()
        {
            SqlExe exe = Sqlite.Open();
            SqlRequest request = exe.GetRunSqlRequest("select * from $table$ where Id=#Id#", new Hashtable { { "table", "T" }, { "Id", 5 } });
            // $table$ is replaced by its text, while #Id# becomes the numbered parameter @1
            // holding 5.
            Assert.Equal("select * from T where Id=@1", request.SqlTag);
            Assert.Equal("@1", request.SqlPara[0].ParameterName);
            Assert.Equal(5, request.SqlPara[0].Value);

            exe.NonQuery("insert into T(Id,Name,Sex) values(#Id#,#Name#,#Sex#)", new Row { Id = 1, Name = "class", Sex = SexEnum.MM });
            exe.NonQuery("insert into T(Id,Name) values(#Id#,#Name#)", new Hashtable { { "Id", 2 }, { "Name", "hashtable" } });
            exe.NonQuery("insert into T(Id,Name) values(#Id#,#Name#)", new Dictionary<string, object> { { "Id", 3 }, { "Name", "dictionary" } });
            exe.NonQuery("insert into T(Id,Name) values(#Id#,#Name#)", new object[] { 4, "array" });
            exe.NonQuery("insert into T(Id,Name) values(#Id#,#Name#)", new ArrayList { 5, "arraylist" });
            exe.NonQuery("insert into T(Id,Name) values(#Id#,#Name#)", new List<object> { 6, "list" });
            // A lone scalar fills the single placeholder, so 7 becomes the Id.
            exe.NonQuery("insert into T(Id,Name) values(#Id#,'simple')", 7);
            // The enum binds as its underlying number, which the table check shows as Id 1 next to
            // "enum".
            exe.NonQuery("insert into T(Id,Name) values(#Id#,'enum')", SexEnum.MM);
            exe.NonQuery("insert into T(Id,Age) values(#Id#,#Age#)", new int[] { 8, 80 });
            // Array values bind by position, not by name: the two #Nr# take 9 and 90 in turn, as
            // the Age list below confirms.
            exe.NonQuery("insert into T(Id,Age) values(#Nr#,#Nr#)", new object[] { 9, 90 });

            DataTable table = exe.QueryTable("select Id,Name from $table$ order by Id,Name", new Hashtable { { "table", "T" } });
            // Rows 8 and 9 were given no Name, so the null joins as an empty string and each shows
            // only its Id.
            Assert.Equal("1class 1enum 2hashtable 3dictionary 4array 5arraylist 6list 7simple 8 9",
                string.Join(" ", Array.ConvertAll(table.Select(), r => r[0] + "" + r[1])));
            Assert.Equal(new[] { 80, 90 }, exe.QueryList<int>("select Age from T where Id>7 order by Id"));
            // Row 1 stored SexEnum.MM, which reads back as 1.
            Assert.Equal(1, exe.QueryObject<int>("select Sex from T where Id=#Id#", 1));

            // A Guid has no placeholder mapping, so the call throws and its message names Guid.
            Assert.Equal("暂不支持该类型:Guid", Assert.Throws<Exception>(() => exe.NonQuery("delete from T where Id=#Id#", Guid.Empty)).Message);
        }
    }
}
