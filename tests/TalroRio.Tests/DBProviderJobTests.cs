/*
 * Runs DBProvider's static and instance calls, which go through the DBFactory plug-in, against the
 * local server that StandInSqlServer starts. Table Thing is recreated before the test, and the
 * results of the inserts, the transaction and the failing calls are read back.
 */
using System.Data;
using System.Data.SqlClient;
using TalroRio.Data.DataProvider;
using Xunit;

namespace TalroRio.Tests
{
    /// <summary>DBProvider through the DBFactory plug-in, with the StrengthEncrypted DBConnectString, against the stand-in.</summary>
    public class DBProviderJobTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs every time; Start returns at
        /// once after its first call.
        /// </summary>
        public DBProviderJobTests()
        {
            StandInSqlServer.Start();
            DBProvider.ExecuteNonQuery("DROP TABLE IF EXISTS Thing; CREATE TABLE Thing (Id int, Name nvarchar(50))");
        }

        [Fact]
        public void EveryCallRunsThroughThePluginsFactory()
        {
            Assert.Equal(2, DBProvider.ExecuteNonQuery("INSERT INTO Thing VALUES (1, 'one'); INSERT INTO Thing VALUES (2, 'two')"));
            Assert.Equal(1, DBProvider.ExecuteNonQuery("INSERT INTO Thing VALUES (@Id, 'three')", true, CommandType.Text, new SqlParameter("@Id", 3)));
            // The batch fails on its second statement, and the later count of three rows shows
            // that the row with Id 4 from this transaction was not kept.
            Assert.Throws<SqlException>(() => DBProvider.ExecuteNonQuery("INSERT INTO Thing VALUES (4, 'four'); INSERT INTO NoSuchTable VALUES (1)", true, CommandType.Text));
            Assert.Equal("two", DBProvider.ExecuteScalar("SELECT Name FROM Thing WHERE Id = @Id", CommandType.Text, new SqlParameter("@Id", 2)));

            DBProvider provider = new DBProvider();
            // The reader is read to its end before Dispose closes the provider.
            string names = StandInSqlServer.ReadColumn(provider.ExecuteReader("SELECT Name FROM Thing ORDER BY Id"), 0);
            provider.Dispose();
            Assert.Equal("one,two,three,", names);

            Assert.Equal(3, new DBProvider().ExecuteDataSet("SELECT * FROM Thing", "Things").Tables["Things"].Rows.Count);
            // This overload names a connection-string setting instead of using the default one.
            DataSet keyed = new DBProvider().ExecuteDataSet("SELECT * FROM Thing WHERE Id < 3", "TalroRio.Data.Configuration.SqlServerConnectString", 0);
            Assert.Equal(2, keyed.Tables[0].Rows.Count);
            Assert.Equal(3, DBProvider.ExecuteScalar("SELECT COUNT(*) FROM Thing", CoreJobTests.PlainKey, CommandType.Text));

            DBProvider failing = new DBProvider();
            Assert.Throws<SqlException>(() => failing.ExecuteDataSet("SELECT * FROM NoSuchTable", "Things"));
            // A failed DataSet call must leave the provider's connection closed.
            Assert.Equal(ConnectionState.Closed, failing.conn.State);
        }
    }
}
