using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using TalroRio.Data.DataProvider;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalroRio.Tests
{
    /// <summary>Starts the stand-in SQL Server of the test settings once, over a new SQLite file with the log schema.</summary>
    static class StandInSqlServer
    {
        /// <summary>
        /// Parallelization is off for the assembly, so two test classes never enter Start at once.
        /// </summary>
        static bool _started;

        public static void Start()
        {
            if (_started) return;
            // This starts every run from a fresh database file.
            File.Delete("TalroRioStandIn.db");
            new TalroRio.Stubs.SqlServer.Server(14331, "TalroRioStandIn.db").Start();
            // GO only separates batches and is not T-SQL itself, so the script is split on GO
            // lines.
            foreach (string batch in Regex.Split(File.ReadAllText("ILAppLog.sql"), @"^GO\s*$", RegexOptions.Multiline))
                if (batch.Trim().Length > 0)
                    SqlProvider.ExecuteNonQuery(batch);
            _started = true;
        }

        /// <summary>Reads a reader to its end and joins one column of every row, each followed by a comma.</summary>
        public static string ReadColumn(DbDataReader reader, int column)
        {
            // Each value keeps a trailing comma, so three rows read as "one,two,three,".
            string values = "";
            while (reader.Read()) values += reader.GetString(column) + ",";
            return values;
        }
    }
}
