/*
 * Checks SqlProvider's static and instance calls, its transactions and its keyed connection
 * strings, then the SQL Server log appenders. All of them run against the server that
 * StandInSqlServer starts over a SQLite file. The constructor recreates table Item before every
 * test, but rows in ILAppLog persist, so the log tests select only their own message. The last
 * test checks which T-SQL forms the server accepts, including literals that must pass through
 * untouched.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using TalroRio.AppLog.AppLogProvider;
using TalroRio.AppLog.Configuration;
using TalroRio.AppLog.DataTypeEnum;
using TalroRio.Data.DataProvider;
using Xunit;

namespace TalroRio.Tests
{
    /// <summary>SqlProvider and the SQL Server log appenders against the stand-in SQL Server.</summary>
    public class SqlServerJobTests
    {
        /// <summary>
        /// Names a setting whose connection string is stored encrypted; each keyed call is expected
        /// to decrypt it.
        /// </summary>
        const string EncryptedKey = "TalroRio.Data.Configuration.DBConnectString";

        public SqlServerJobTests()
        {
            StandInSqlServer.Start();
            // Drop and create in one batch give every test an empty Item table.
            SqlProvider.ExecuteNonQuery("DROP TABLE IF EXISTS Item; CREATE TABLE Item (Id int, Name nvarchar(50))");
        }

        [Fact]
        public void NonQueryScalarReaderAndDataSetSeeTheRowsWritten()
        {
            // The result is the total number of rows the batch affected: three single-row inserts
            // give 3.
            Assert.Equal(3, SqlProvider.ExecuteNonQuery("INSERT INTO Item VALUES (1, 'one'); INSERT INTO Item VALUES (2, 'two'); INSERT INTO Item VALUES (3, 'three')"));
            Assert.Equal(3, SqlProvider.ExecuteScalar("SELECT COUNT(*) FROM Item"));
            Assert.Equal("two", SqlProvider.ExecuteScalar("SELECT Name FROM Item WHERE Id = @Id", CommandType.Text, new SqlParameter("@Id", 2)));

            SqlProvider provider = new SqlProvider();
            // Column 1 is Name, the second selected column.
            string names = StandInSqlServer.ReadColumn(provider.ExecuteReader("SELECT Id, Name FROM Item ORDER BY Id"), 1);
            provider.Dispose();
            Assert.Equal("one,two,three,", names);

            // Id > 1 keeps rows 2 and 3, so there are two rows and the second is named three.
            DataSet ds = new SqlProvider().ExecuteDataSet("SELECT * FROM Item WHERE Id > 1", "Items");
            Assert.Equal(2, ds.Tables["Items"].Rows.Count);
            Assert.Equal("three", ds.Tables["Items"].Rows[1]["Name"]);
        }

        [Fact]
        public void TransactionCommitsAndAFailingStatementRollsBackAndRethrows()
        {
            Assert.Equal(1, SqlProvider.ExecuteNonQuery("INSERT INTO Item VALUES (1, 'kept')", true, CommandType.Text));
            // The second statement fails, so the whole transaction rolls back: the count stays 1,
            // holding only the row committed earlier.
            Assert.Throws<SqlException>(() => SqlProvider.ExecuteNonQuery("INSERT INTO Item VALUES (2, 'lost'); INSERT INTO NoSuchTable VALUES (1)", true, CommandType.Text));
            Assert.Equal(1, SqlProvider.ExecuteScalar("SELECT COUNT(*) FROM Item"));
        }

        [Fact]
        public void KeyedConnectionStringIsDecryptedForEveryCall()
        {
            SqlProvider.ExecuteNonQuery("INSERT INTO Item VALUES (@Id, @Name)", EncryptedKey, true, CommandType.Text, new SqlParameter("@Id", 7), new SqlParameter("@Name", "seven"));
            Assert.Equal("seven", SqlProvider.ExecuteScalar("SELECT Name FROM Item WHERE Id = 7", EncryptedKey, CommandType.Text));
            // The arguments of this overload are the text, the table name, then the setting key.
            Assert.Equal(1, new SqlProvider().ExecuteDataSet("SELECT * FROM Item", "Items", EncryptedKey).Tables["Items"].Rows.Count);
            SqlDataReader reader = new SqlProvider().ExecuteReader("SELECT Name FROM Item", EncryptedKey);
            Assert.True(reader.Read());
            reader.Close();
        }

        [Theory]
        [InlineData(Appenders.SQLServerUsingText)]
        [InlineData(Appenders.SQLServerUsingSP)]
        public void LogAppenderWritesTheEntry(Appenders render)
        {
            // The apostrophe and the @exception text check that a quote and an @ token in the
            // message reach the stored row unchanged.
            string message = "it's logged by " + render + " @exception";
            LogEntity entity = new LogEntity(message) { Source = "TestSource" };
            Assert.True(new LogProvider(render).WriteLog(entity));
            // This overload takes the command type before the table name, then the parameters.
            DataSet ds = new SqlProvider().ExecuteDataSet("SELECT * FROM ILAppLog WHERE ILMessage = @m", CommandType.Text, "Log", new SqlParameter("@m", message));
            Assert.Equal(1, ds.Tables["Log"].Rows.Count);
            Assert.Equal("TestSource", ds.Tables["Log"].Rows[0]["ILSource"]);
            // No level was set on the entry, so it is stored as Info.
            Assert.Equal("Info", ds.Tables["Log"].Rows[0]["ILLevel"]);
            // EventDate is a string; parsed, it must equal the stored datetime column.
            Assert.Equal(DateTime.Parse(entity.EventDate), ds.Tables["Log"].Rows[0]["ILEventDate"]);
        }

        [Fact]
        public void RenderBelowTheGlobalLevelWritesNothing()
        {
            // The named render sits below the global level, so WriteLog returns false and no row
            // is written.
            Assert.False(new LogProvider("SQLServerBelowLevelRender").WriteLog("quiet entry"));
            Assert.Equal(0, SqlProvider.ExecuteScalar("SELECT COUNT(*) FROM ILAppLog WHERE ILMessage = 'quiet entry'"));
        }

        [Fact]
        public void StandInTranslatesEverydayTSqlButNotTheTextOfLiterals()
        {
            // The dbo prefix, IDENTITY, nvarchar(max), varchar(max) and a GETDATE default must all
            // be accepted.
            SqlProvider.ExecuteNonQuery("DROP TABLE IF EXISTS dbo.Note; CREATE TABLE dbo.Note (Id int IDENTITY(1,1) PRIMARY KEY, Body nvarchar(max), Tag varchar(max), Added datetime DEFAULT GETDATE())");
            // The N prefix and the doubled quote are read as T-SQL, while the literal 'TOP 1'
            // stays plain text.
            Assert.Equal(1, SqlProvider.ExecuteNonQuery("INSERT INTO dbo.Note (Body, Tag) VALUES (N'茶 and N''s', 'TOP 1')"));
            // SCOPE_IDENTITY after the second insert returns 2, and @@IDENTITY then gives the same
            // value.
            Assert.Equal(2, Convert.ToInt32(SqlProvider.ExecuteScalar("INSERT INTO dbo.Note (Body) VALUES (N'second'); SELECT SCOPE_IDENTITY()")));
            Assert.Equal(2, Convert.ToInt32(SqlProvider.ExecuteScalar("SELECT @@IDENTITY")));
            Assert.Equal("second", SqlProvider.ExecuteScalar("SELECT TOP 1 Body FROM dbo.Note ORDER BY Id DESC"));

            // Note without dbo names the same table.
            DataRow first = new SqlProvider().ExecuteDataSet("SELECT Body, Tag FROM Note WHERE Id = 1", "Notes").Tables["Notes"].Rows[0];
            Assert.Equal("茶 and N's", first["Body"]);
            Assert.Equal("TOP 1", first["Tag"]);
            DataRow second = new SqlProvider().ExecuteDataSet("SELECT ISNULL(Tag, 'none') AS Tag, LEN(N'second') AS Length, Added FROM dbo.Note WHERE Id = 2", "Notes").Tables["Notes"].Rows[0];
            Assert.Equal("none", second["Tag"]);
            // LEN(N'second') counts six characters.
            Assert.Equal(6, Convert.ToInt32(second["Length"]));
            // Added was filled by the GETDATE default, so its date is today.
            Assert.Equal(DateTime.Today, ((DateTime)second["Added"]).Date);
        }
    }
}
