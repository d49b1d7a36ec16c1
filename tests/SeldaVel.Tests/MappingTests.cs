/*
 * Checks how query results turn into objects. Filled gives each test a fresh SQLite table T with
 * two rows, and the tests read it back as entities, scalars, arrays, lists and dictionaries
 * through SqlExe, its Helper and the reader extensions.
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
    public class MappingTests
    {
        /// <summary>
        /// Id is a public field, Name carries [Ignore] and Sex is a nullable enum, so one query
        /// covers field setting, skipped members and a NULL column.
        /// </summary>
        public class Tagged
        {
            public int Id;
            [Ignore]
            public string Name { get; set; }
            public SexEnum? Sex { get; set; }
        }

        /// <summary>
        /// Row 1 has Sex 1 and row 2 has Sex NULL, and the tests rely on that NULL to show what
        /// each target type makes of it.
        /// </summary>
        private static SqlExe Filled()
        {
            SqlExe exe = Sqlite.Open();
            exe.ExecuteNonQuery("insert into T values(1,'a',20,1)");
            exe.ExecuteNonQuery("insert into T values(2,'b',30,null)");
            return exe;
        }

        [Fact]
        public void RowsBecomeEntitiesByColumnNameIgnoringMarkedMembers()
        {
            SqlExe exe = Filled();
            Person person = exe.QueryObject<Person>("select * from T where Id=1");
            // Person's XM is expected to hold the Name column, and the stored 1 to read back as
            // SexEnum.MM.
            Assert.Equal(("a", 20, SexEnum.MM), (person.XM, person.Age, person.Sex));

            IList<Tagged> tagged = exe.QueryList<Tagged>("select * from T order by Id");
            Assert.Equal(new[] { 1, 2 }, new[] { tagged[0].Id, tagged[1].Id });
            Assert.Null(tagged[0].Name);
            Assert.Equal(SexEnum.MM, tagged[0].Sex);
            // Row 2's NULL Sex leaves the nullable member at its default instead of failing the
            // enum conversion.
            Assert.Null(tagged[1].Sex);

            Assert.Equal(30, exe.Helper.ExecuteObject<Person>("select * from T where Id=@id", exe.Factory.CreateDbDataParameter("@id", 2)).Age);
            Assert.Single(exe.Helper.ExecuteList<Person>("select * from T where Id=@id", exe.Factory.CreateDbDataParameter("@id", 2)));
        }

        [Fact]
        public void RowsBecomeValuesAndCollections()
        {
            SqlExe exe = Filled();
            Assert.Equal(2, exe.QueryObject<int>("select count(*) from T"));
            // The #Id# placeholder takes the positional argument 2, and the integer Age comes back
            // converted to the string "30".
            Assert.Equal("30", exe.QueryObject<string>("select Age from T where Id=#Id#", 2));
            Assert.Equal(SexEnum.MM, exe.QueryObject<SexEnum>("select Sex from T where Id=1"));
            Assert.Equal(new[] { 20L, 30L }, exe.QueryList<long>("select Age from T order by Id"));

            Assert.Equal(new object[] { 1, "a" }, exe.QueryObject<object[]>("select Id,Name from T where Id=1"));
            Assert.Equal(new object[] { 2, "b" }, exe.QueryList<ArrayList>("select Id,Name from T order by Id")[1].ToArray());
            Assert.Equal(new object[] { 1, "a" }, exe.QueryObject<List<object>>("select Id,Name from T where Id=1"));
            Assert.Equal("b", exe.QueryList<Hashtable>("select Name from T order by Id")[1]["Name"]);
            // A dictionary keeps a NULL column as DBNull.Value, whereas entity members keep their
            // default.
            Assert.Equal(DBNull.Value, exe.QueryObject<Dictionary<string, object>>("select Sex from T where Id=2")["Sex"]);
        }

        [Fact]
        public void NoRowGivesDefaultOrAnEmptyList()
        {
            SqlExe exe = Filled();
            // With no row, class targets give null and value types give their default, as the int
            // 0 below shows.
            Assert.Null(exe.QueryObject<Person>("select * from T where Id=9"));
            Assert.Equal(0, exe.QueryObject<int>("select Age from T where Id=9"));
            Assert.Null(exe.QueryObject<Hashtable>("select * from T where Id=9"));
            Assert.Empty(exe.QueryList<Person>("select * from T where Id=9"));
            Assert.Empty(exe.QueryList<object[]>("select * from T where Id=9"));
        }

        [Fact]
        public void ReaderExtensionsMapTheCurrentRowOrReadToTheEnd()
        {
            SqlExe exe = Filled();
            using (IDataReader dr = exe.ExecuteReader("select * from T order by Id"))
            {
                Assert.True(dr.Read());
                Assert.Equal("a", dr.ToObject<Person>().XM);
                // ToObject maps the current row without moving the reader, so this second call
                // still sees row 1, and ToList then reads only the one row left.
                Assert.Equal(1, dr.ToObject<Dictionary<string, object>>()["Id"]);
                Assert.Equal("b", Assert.Single(dr.ToList<Person>()).XM);
            }
            using (IDataReader dr = exe.ExecuteReader("select Age from T order by Id"))
            {
                Assert.Equal(new[] { 20, 30 }, dr.ToList<int>());
            }
            // Assert.Throws matches the exact type, so converting the integer Id to Guid must
            // raise a plain Exception, not a subclass.
            Assert.Throws<Exception>(() => { using (IDataReader dr = exe.ExecuteReader("select Id from T")) { dr.Read(); dr.ToObject<Guid>(); } });
        }
    }
}
