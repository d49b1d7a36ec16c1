using System;
using System.IO;
using SeldaVel;
using Xunit;

// ProviderManager keeps one static provider list, which every new SqlExe loads anew.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SeldaVel.Tests
{
    /// <summary>
    /// A SqlExe on a new SQLite file, with the schema run on it.
    /// </summary>
    public static class Sqlite
    {
        public static string NewFile()
        {
            return Path.Combine(Path.GetTempPath(), "seldavel-" + Guid.NewGuid().ToString("N") + ".db");
        }

        public static SqlExe Open(string schema = "create table T(Id int, Name text, Age int, Sex int)")
        {
            SqlExe exe = new SqlExe(DbType.Sqlite, "Data Source=" + NewFile() + ";");
            exe.ExecuteNonQuery(schema);
            return exe;
        }
    }
}
