/*
 * Adds Oracle-specific members to IDataBaseProvider's DataSet methods and disposal. These are
 * reader and adapter overloads that take SQL text, an optional configuration connection key, a
 * command type and OracleParameter arrays. It also adds DataSet overloads that fill a named table.
 * OracleProvider implements these signatures.
 */
using System.Data;
using System.Data.OracleClient;
using System.Data.SqlClient;


namespace TalroRio.Data
{
    public interface IOracleProvider : IDataBaseProvider
    {
        OracleDataReader ExecuteReader(string cmdText);

        OracleDataReader ExecuteReader(string cmdText, string connectionKey);

        OracleDataAdapter ExecuteDataAdapter(string cmdText);

         OracleDataAdapter ExecuteDataAdapter(string cmdText, string connectionKey);


         OracleDataAdapter ExecuteDataAdapter(string cmdText, CommandType cmdType, params OracleParameter[] commandParameters);

         OracleDataAdapter ExecuteDataAdapter(string cmdText, CommandType cmdType, string connectionKey, params OracleParameter[] commandParameters);

         DataSet ExecuteDataSet(string cmdText, CommandType cmdType, string srcTable, string connectionKey, params OracleParameter[] commandParameters);

         DataSet ExecuteDataSet(string cmdText, CommandType cmdType, string srcTable,params OracleParameter[] commandParameters);
    }
}
