using System;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Reflection;
using TalroRio.Security.Cryptography;


namespace TalroRio.Data.DataProvider
{
    /// <summary>
    /// 資料提供者
    /// </summary>
    public class DBProvider
    {
        /// <summary>
        /// Only the instance methods set these four fields, so Dispose can release them; each call
        /// overwrites them, so one instance tracks one operation at a time.
        /// </summary>
        public DbConnection conn;
        public DbCommand cmd;
        public DbDataAdapter oda;
        public DbDataReader odr;
        /// <summary>
        /// Shared by all callers and reassigned on every call through FunctionFormat.
        /// </summary>
        private static DbProviderFactory _dbpf;
        /// <summary>
        /// Read once when the type is first used; it may be stored encrypted and is decrypted in
        /// place by FunctionFormat.
        /// </summary>
        private static string _dbConnectionString = SuitConfigProvider.GetConnectionString("TalroRio.Data.Configuration.DBConnectString");

        #region ExecuteNonQuery
        /// <summary>
        /// 會依預設之provider及connection string做查詢
        /// </summary>        
        /// <param name="cmdText">Query SQL</param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string cmdText)
        {
            // _dbpf stays null until FunctionFormat has run, so it must come before
            // CreateConnection.
            FunctionFormat();
            DbConnection connection = _dbpf.CreateConnection();
            connection.ConnectionString = _dbConnectionString;
            return ExecuteNonQuery(cmdText, connection, false, CommandType.Text);
        }
        /// <summary>
        /// 需指定connectionKey
        /// 會依預設之provider及connectionKey指定的connection string做查詢
        /// </summary>
        /// <param name="cmdText">Query SQL</param>
        /// <param name="connectionKey">需指定配置檔內configuration節點底下的connectionKey，例如: &lt;add key="connectionKey" value="aaa"/&gt;</param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string cmdText, string connectionKey)
        {
            FunctionFormat();
            // Connection strings looked up by key are decrypted again on every call and are not
            // cached.
            string _connString = connStringFormating(SuitConfigProvider.GetConnectionString(connectionKey));
            DbConnection connection = _dbpf.CreateConnection();
            connection.ConnectionString = _connString;
            return ExecuteNonQuery(cmdText, connection, false, CommandType.Text);
        }
        /// <summary>
        /// 依預設之provider及connection string及內容做查詢
        /// </summary>
        /// <param name="cmdText">Query SQL</param>
        /// <param name="IsUsingDBTransaction">是否使用Transaction</param>
        /// <param name="cmdType">CommandType</param>
        /// <param name="commandParameters">每一個參數所需內容為: new DbType(參數,'型態','長度') { Value = '要輸入之值'} </param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string cmdText, bool IsUsingDBTransaction, CommandType cmdType, params DbParameter[] commandParameters)
        {
            FunctionFormat();
            DbConnection connection = _dbpf.CreateConnection();
            connection.ConnectionString = _dbConnectionString;
            return ExecuteNonQuery(cmdText, connection, IsUsingDBTransaction, cmdType, commandParameters);
        }
        /// <summary>
        /// 會依預設之provider及connectionKey指定的connection string，並依傳入參數內容做查詢
        /// </summary>
        /// <param name="cmdText">Query SQL</param>
        /// <param name="connectionKey">需指定配置檔內configuration節點底下的connectionKey，例如: &lt;add key="connectionKey" value="aaa"/&gt;</param>
        /// <param name="IsUsingDBTransaction">是否使用Transaction</param>
        /// <param name="cmdType">CommandType</param>
        /// <param name="commandParameters">每一個參數所需內容為: new DbType(參數,'型態','長度') { Value = '要輸入之值'} </param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string cmdText, string connectionKey, bool IsUsingDBTransaction, CommandType cmdType, params DbParameter[] commandParameters)
        {
            FunctionFormat();
            string _connString = connStringFormating(SuitConfigProvider.GetConnectionString(connectionKey));
            DbConnection connection = _dbpf.CreateConnection();
            connection.ConnectionString = _connString;
            return ExecuteNonQuery(cmdText, connection, IsUsingDBTransaction, cmdType, commandParameters);
        }
        /// <summary>
        /// 依指定之provider及connection string及內容做查詢
        /// </summary>
        /// <param name="cmdText">Query SQL</param>
        /// <param name="connection">傳入connection，可依需求指定provider</param>
        /// <param name="IsUsingDBTransaction">是否使用Transaction</param>
        /// <param name="cmdType">CommandType</param>
        /// <param name="commandParameters">每一個參數所需內容為: new DbType(參數,'型態','長度') { Value = '要輸入之值'} </param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string cmdText, DbConnection connection, bool IsUsingDBTransaction, CommandType cmdType, params DbParameter[] commandParameters)
        {
            // The command comes from the configured factory, so a connection passed in must belong
            // to the same provider.
            FunctionFormat();
            DbCommand cmd = _dbpf.CreateCommand();
            DbConnection conn = connection;
            int retval = -100;

            if (IsUsingDBTransaction)
            {
                // BeginTransaction needs an open connection; PrepareCommand then sees it open and
                // skips opening it.
                conn.Open();
                DbTransaction trans = conn.BeginTransaction();
                try
                {
                    //設定command物件的connection、transaction及其他屬性
                    PrepareCommand(cmd, conn, trans, cmdType, cmdText, commandParameters);
                    retval = cmd.ExecuteNonQuery();
                    trans.Commit();
                }
                catch
                {
                    // Any failure, including one while preparing the command, rolls back before
                    // the exception is rethrown.
                    trans.Rollback();
                    throw;
                }
                finally
                {
                    CloseCommand(cmd);
                    // The caller's connection is closed and disposed in both paths, so it cannot
                    // be reused after this call.
                    CloseConnection(conn);
                    trans.Dispose();
                }
            }
            else
            {
                using (conn)
                {
                    PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                    retval = cmd.ExecuteNonQuery();
                    // If ExecuteNonQuery throws, this is skipped, but the using block still
                    // disposes the connection.
                    CloseCommand(cmd);
                }
            }

            return retval;
        }
        #endregion

        #region ExecuteScalar
        /// <summary>
        /// 會依預設之provider及connection string做查詢
        /// </summary>        
        /// <param name="cmdText">Query SQL</param>
        /// <returns></returns>
        public static object ExecuteScalar(string cmdText)
        {
            FunctionFormat();
            DbConnection connection = _dbpf.CreateConnection();
            connection.ConnectionString = _dbConnectionString;
            return ExecuteScalar(cmdText, connection, CommandType.Text);
        }
        /// <summary>
        /// 依預設之provider及connection string及內容做查詢
        /// </summary>
        /// <param name="cmdText">Query SQL</param>
        /// <param name="cmdType">CommandType</param>
        /// <param name="commandParameters">每一個參數所需內容為: new DbType(參數,'型態','長度') { Value = '要輸入之值'} </param>
        /// <returns></returns>
        public static object ExecuteScalar(string cmdText, CommandType cmdType, params DbParameter[] commandParameters)
        {
            FunctionFormat();
            DbConnection connection = _dbpf.CreateConnection();
            connection.ConnectionString = _dbConnectionString;
            return ExecuteScalar(cmdText, connection, cmdType, commandParameters);
        }
        /// <summary>
        /// 會依預設之provider及connectionKey指定的connection string做查詢
        /// </summary>
        /// <param name="cmdText">Query SQL</param>
        /// <param name="connectionKey">需指定配置檔內configuration節點底下的connectionKey，例如: &lt;add key="connectionKey" value="aaa"/&gt;</param>
        /// <param name="cmdType">CommandType</param>
        /// <param name="commandParameters">每一個參數所需內容為: new DbType(參數,'型態','長度') { Value = '要輸入之值'} </param>
        /// <returns></returns>
        public static object ExecuteScalar(string cmdText, string connectionKey, CommandType cmdType, params DbParameter[] commandParameters)
        {
            FunctionFormat();
            string _connString = connStringFormating(SuitConfigProvider.GetConnectionString(connectionKey));
            DbConnection connection = _dbpf.CreateConnection();
            connection.ConnectionString = _connString;
            return ExecuteScalar(cmdText, connection, cmdType, commandParameters);
        }
        /// <summary>
        /// 依指定之provider及connection string及內容做查詢
        /// </summary>
        /// <param name="cmdText">Query SQL</param>
        /// <param name="connection">傳入connection，可依需求指定provider</param>
        /// <param name="cmdType">CommandType</param>
        /// <param name="commandParameters">每一個參數所需內容為: new DbType(參數,'型態','長度') { Value = '要輸入之值'} </param>
        /// <returns></returns>
        public static object ExecuteScalar(string cmdText, DbConnection connection, CommandType cmdType, params DbParameter[] commandParameters)
        {
            FunctionFormat();
            DbCommand cmd = _dbpf.CreateCommand();
            object retval;
            using (DbConnection conn = connection)
            {
                PrepareCommand(cmd, connection, null, cmdType, cmdText, commandParameters);
                // Returns null when the query yields no rows and DBNull when the first column is
                // null.
                retval = cmd.ExecuteScalar();
                CloseCommand(cmd);
                return retval;
            }
        }
        #endregion

        #region ExecuteReader
        /// <summary>
        /// 會依預設之provider及connection string做查詢
        /// </summary>        
        /// <param name="cmdText">Query SQL</param>
        /// <returns></returns>
        public DbDataReader ExecuteReader(string cmdText)
        {
            FunctionFormat();
            DbConnection connection = _dbpf.CreateConnection();
            connection.ConnectionString = _dbConnectionString;
            // The reader owns an open connection; the caller must close it or call Dispose to
            // release the connection.
            odr = ExecuteReader(cmdText, CommandType.Text, connection);
            return odr;
        }
        /// <summary>
        /// 依預設之provider及connection string及內容做查詢
        /// </summary>
        /// <param name="cmdText">Query SQL</param>
        /// <param name="cmdType">CommandType</param>
        /// <param name="commandParameters">每一個參數所需內容為: new DbType(參數,'型態','長度') { Value = '要輸入之值'} </param>
        /// <returns></returns>
        public DbDataReader ExecuteReader(string cmdText, CommandType cmdType, params DbParameter[] commandParameters)
        {
            FunctionFormat();
            DbConnection connection = _dbpf.CreateConnection();
            connection.ConnectionString = _dbConnectionString;
            odr = ExecuteReader(cmdText, cmdType, connection, commandParameters);
            return odr;
        }
        /// <summary>
        /// 會依預設之provider及connectionKey指定的connection string做查詢
        /// </summary>
        /// <param name="cmdText">Query SQL</param>
        /// <param name="connectionKey">需指定配置檔內configuration節點底下的connectionKey，例如: &lt;add key="connectionKey" value="aaa"/&gt;</param>
        /// <returns></returns>
        public DbDataReader ExecuteReader(string cmdText, string connectionKey)
        {
            FunctionFormat();
            string _connString = connStringFormating(SuitConfigProvider.GetConnectionString(connectionKey));
            DbConnection connection = _dbpf.CreateConnection();
            connection.ConnectionString = _connString;
            odr = ExecuteReader(cmdText, CommandType.Text, connection);
            return odr;
        }
        /// <summary>
        /// 會依預設之provider及connectionKey指定的connection string，並依傳入參數內容做查詢
        /// </summary>
        /// <param name="cmdText">Query SQL</param>
        /// <param name="cmdType">CommandType</param>
        /// <param name="connectionKey">需指定配置檔內configuration節點底下的connectionKey，例如: &lt;add key="connectionKey" value="aaa"/&gt;</param>
        /// <param name="commandParameters">每一個參數所需內容為: new DbType(參數,'型態','長度') { Value = '要輸入之值'} </param>
        /// <returns></returns>
        public DbDataReader ExecuteReader(string cmdText, CommandType cmdType, string connectionKey, params DbParameter[] commandParameters)
        {
            FunctionFormat();
            string _connString = connStringFormating(SuitConfigProvider.GetConnectionString(connectionKey));
            DbConnection connection = _dbpf.CreateConnection();
            connection.ConnectionString = _connString;
            odr = ExecuteReader(cmdText, cmdType, connection, commandParameters);
            return odr;
        }
        /// <summary>
        /// 依指定之provider及connection string及內容做查詢
        /// </summary>
        /// <param name="cmdText">Query SQL</param>
        /// <param name="cmdType">CommandType</param>
        /// <param name="connection">傳入connection，可依需求指定provider</param>
        /// <param name="commandParameters">每一個參數所需內容為: new DbType(參數,'型態','長度') { Value = '要輸入之值'} </param>
        /// <returns></returns>
        public DbDataReader ExecuteReader(string cmdText, CommandType cmdType, DbConnection connection, params DbParameter[] commandParameters)
        {
            FunctionFormat();
            // Kept on the instance so Dispose can close them later.
            conn = connection;
            cmd = _dbpf.CreateCommand();
            try
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                // With CloseConnection, closing the reader closes the connection, so the
                // connection stays open after this method returns.
                odr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                //未能傳回DataReader時由此關閉連線
                CloseConnection(conn);
                throw;
            }
            return odr;
        }
        #endregion

        #region ExecuteDataAdapter
        /// <summary>
        /// 會依預設之provider及connection string做查詢
        /// </summary>        
        /// <param name="cmdText">Query SQL</param>
        /// <returns></returns>
        public DbDataAdapter ExecuteDataAdapter(string cmdText)
        {
            FunctionFormat();
            DbConnection connection = _dbpf.CreateConnection();
            connection.ConnectionString = _dbConnectionString;
            oda = ExecuteDataAdapter(cmdText, CommandType.Text, connection);
            return oda;
        }
        /// <summary>
        /// 需指定connectionKey
        /// 會依預設之provider及connectionKey指定的connection string做查詢
        /// </summary>
        /// <param name="cmdText">Query SQL</param>
        /// <param name="connectionKey">需指定配置檔內configuration節點底下的connectionKey，例如: &lt;add key="connectionKey" value="aaa"/&gt;</param>
        /// <returns></returns>
        public DbDataAdapter ExecuteDataAdapter(string cmdText, string connectionKey)
        {
            FunctionFormat();
            string _connString = connStringFormating(SuitConfigProvider.GetConnectionString(connectionKey));
            DbConnection connection = _dbpf.CreateConnection();
            connection.ConnectionString = _connString;
            oda = ExecuteDataAdapter(cmdText, CommandType.Text, connection);
            return oda;
        }
        /// <summary>
        /// 依預設之provider及connection string及內容做查詢
        /// </summary>
        /// <param name="cmdText">Query SQL</param>
        /// <param name="cmdType">CommandType</param>
        /// <param name="commandParameters">每一個參數所需內容為: new DbType(參數,'型態','長度') { Value = '要輸入之值'} </param>
        /// <returns></returns>
        public DbDataAdapter ExecuteDataAdapter(string cmdText, CommandType cmdType, params DbParameter[] commandParameters)
        {
            FunctionFormat();
            DbConnection connection = _dbpf.CreateConnection();
            connection.ConnectionString = _dbConnectionString;
            oda = ExecuteDataAdapter(cmdText, cmdType, connection, commandParameters);
            return oda;
        }
        /// <summary>
        /// 會依預設之provider及connectionKey指定的connection string，並依傳入參數內容做查詢
        /// </summary>
        /// <param name="cmdText">Query SQL</param>
        /// <param name="connectionKey">需指定配置檔內configuration節點底下的connectionKey，例如: &lt;add key="connectionKey" value="aaa"/&gt;</param>
        /// <param name="cmdType">CommandType</param>
        /// <param name="commandParameters">每一個參數所需內容為: new DbType(參數,'型態','長度') { Value = '要輸入之值'} </param>
        /// <returns></returns>
        public DbDataAdapter ExecuteDataAdapter(string cmdText, CommandType cmdType, string connectionKey, params DbParameter[] commandParameters)
        {
            FunctionFormat();
            string _connString = connStringFormating(SuitConfigProvider.GetConnectionString(connectionKey));
            DbConnection connection = _dbpf.CreateConnection();
            connection.ConnectionString = _connString;
            oda = ExecuteDataAdapter(cmdText, cmdType, connection, commandParameters);
            return oda;
        }
        /// <summary>
        /// 依指定之provider及connection string及內容做查詢
        /// </summary>
        /// <param name="cmdText">Query SQL</param>
        /// <param name="cmdType">CommandType</param>
        /// <param name="connection">傳入connection，可依需求指定provider</param>
        /// <param name="commandParameters">每一個參數所需內容為: new DbType(參數,'型態','長度') { Value = '要輸入之值'} </param>
        /// <returns></returns>
        public DbDataAdapter ExecuteDataAdapter(string cmdText, CommandType cmdType, DbConnection connection, params DbParameter[] commandParameters)
        {
            FunctionFormat();
            cmd = _dbpf.CreateCommand();
            conn = connection;
            // PrepareCommand has already opened the connection, and Fill leaves an open connection
            // open, so it stays open until Dispose.
            PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
            oda = _dbpf.CreateDataAdapter();
            oda.SelectCommand = cmd;
            return oda;
        }
        #endregion

        #region ExecuteDataSet
        /// <summary>
        /// 會依預設之provider及connection string做查詢
        /// </summary>        
        /// <param name="cmdText">Query SQL</param>
        /// <returns></returns>
        public DataSet ExecuteDataSet(string cmdText)
        {
            using (DataSet ds = new DataSet())
            {
                try
                {
                    ExecuteDataAdapter(cmdText).Fill(ds);
                }
                finally
                {
                    // Closes the command, connection and adapter stored by ExecuteDataAdapter,
                    // even when Fill throws.
                    Dispose();
                }
                return ds;
            }
        }
        /// <summary>
        /// 會依預設之provider及connectionKey指定的connection string做查詢
        /// </summary>        
        /// <param name="cmdText"></param>
        /// <param name="connectionKey"></param>
        /// <param name="some"></param>
        /// <returns></returns>
        public DataSet ExecuteDataSet(string cmdText, string connectionKey, int some)
        {
            using (DataSet ds = new DataSet())
            {
                try
                {
                    ExecuteDataAdapter(cmdText, connectionKey).Fill(ds);
                }
                finally
                {
                    Dispose();
                }
                return ds;
            }
        }
        /// <summary>
        /// 會依預設之provider及connectionKey指定的connection string，並依傳入參數內容做查詢        
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="cmdType"></param>
        /// <param name="srcTable"></param>
        /// <param name="connectionKey"></param>
        /// <param name="commandParameters"></param>
        /// <returns></returns>
        public DataSet ExecuteDataSet(string cmdText, CommandType cmdType, string srcTable, string connectionKey, params DbParameter[] commandParameters)
        {
            using (DataSet ds = new DataSet())
            {
                try
                {
                    // srcTable names the table that Fill creates or fills in the DataSet.
                    ExecuteDataAdapter(cmdText, cmdType, connectionKey, commandParameters).Fill(ds, srcTable);
                }
                finally
                {
                    Dispose();
                }
                return ds;
            }
        }
        /// <summary>
        /// 會依預設之provider及connection string，並依傳入參數內容做查詢
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="cmdType"></param>
        /// <param name="srcTable"></param>
        /// <param name="commandParameters"></param>
        /// <returns></returns>
        public DataSet ExecuteDataSet(string cmdText, CommandType cmdType, string srcTable, params DbParameter[] commandParameters)
        {
            using (DataSet ds = new DataSet())
            {
                try
                {
                    ExecuteDataAdapter(cmdText, cmdType, commandParameters).Fill(ds, srcTable);
                }
                finally
                {
                    Dispose();
                }
                return ds;
            }
        }
        /// <summary>
        /// 會依預設之provider及connection string做查詢
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="srcTable"></param>
        /// <returns></returns>
        public DataSet ExecuteDataSet(string cmdText, string srcTable)
        {
            using (DataSet ds = new DataSet())
            {
                try
                {
                    ExecuteDataAdapter(cmdText).Fill(ds, srcTable);
                }
                finally
                {
                    Dispose();
                }
                return ds;
            }
        }
        /// <summary>
        /// 會依預設之provider及connectionKey指定的connection string做查詢
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="srcTable"></param>
        /// <param name="connectionKey"></param>
        /// <returns></returns>
        public DataSet ExecuteDataSet(string cmdText, string srcTable, string connectionKey)
        {
            using (DataSet ds = new DataSet())
            {
                try
                {
                    ExecuteDataAdapter(cmdText, connectionKey).Fill(ds, srcTable);
                }
                finally
                {
                    Dispose();
                }
                return ds;
            }
        }
        #endregion

        #region Private func
        /// <summary>
        /// 設定command物件的connection，transaction及其他屬性
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="cmdType"></param>
        /// <param name="cmdText"></param>
        /// <param name="commandParameters"></param>
        private static void PrepareCommand(DbCommand cmd, DbConnection conn, DbTransaction trans, CommandType cmdType, string cmdText, DbParameter[] commandParameters)
        {
            //If the connection is not open, we need to open it.
            if (conn.State != ConnectionState.Open)
                conn.Open();

            cmd.Connection = conn;//Set the command's connection.
            cmd.CommandText = cmdText;//Set the command's SQL string.
            cmd.CommandType = cmdType;// Set the command type.

            if (trans != null)
                cmd.Transaction = trans;//If we were provided a transaction, assign it.

            //If there are parameters, cycle through and add them to the command.
            if (commandParameters != null)
            {
                foreach (DbParameter param in commandParameters)
                    cmd.Parameters.Add(param);
            }
        }
        /// <summary>
        /// 將Boolean型態轉成Oracle所使用Char(Y,N)型態
        /// </summary>
        /// <param name="value"></param>
        /// <returns>Y/N</returns>
        public static string Bool2OraBit(bool value)
        {
            return value ? "Y" : "N";
        }
        /// <summary>
        /// 將Oracle Bit型態轉成Boolean型態
        /// </summary>
        /// <param name="value"></param>
        /// <returns>false/true</returns>
        public static bool OraBit2Bool(string value)
        {
            // The comparison is case-sensitive, so "y" gives false, and a null value throws.
            return value.Equals("Y") ? true : false;
        }
        /// <summary>
        /// 將db存取屬性進行格式化
        /// </summary>
        private static void FunctionFormat()
        {
            // Once decrypted, the string contains "Data Source" or "DataBase", so later calls
            // return it unchanged.
            _dbConnectionString = connStringFormating(_dbConnectionString);
            // The provider assembly is loaded and the factory fetched again through reflection on
            // every call.
            _dbpf = DbProviderFormating();
        }
        /// <summary>
        /// DataBase格式化
        /// </summary>
        /// <param name="connString"></param>
        /// <returns></returns>
        private static string connStringFormating(string connString)
        {
            if (connString != null && connString != string.Empty)
            {
                // Text without "Data Source" or "DataBase" in any case is taken as encrypted; for
                // example "Server=x;Initial Catalog=y" is passed to decryption. Null and empty
                // strings are returned as they are.
                if (connString.IndexOf("Data Source", StringComparison.OrdinalIgnoreCase) < 0 && connString.IndexOf("DataBase", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    connString = Cryptography.StrengthDecrypting(connString, SuitConfigProvider.GetItem("TalroRio.Security.Configuration.TokenKey"));
                }
            }
            return connString;
        }
        /// <summary>
        /// DataBase Provider負責人。依Configuration內
        /// TalroRio.Provider.DataProvider.CfgDllName來載入指定的dll檔。
        /// </summary>
        /// <returns></returns>
        private static DbProviderFactory DbProviderFormating()
        {
            // The relative path is resolved against the current working directory, and the dll
            // name comes from configuration.
            Assembly aObj = Assembly.LoadFrom("TalroRioFrameWork\\" + SuitConfigProvider.GetItem("TalroRio.Provider.DataProvider.CfgDllName"));
            // Passing false returns null when the type is missing, and CreateInstance then throws
            // ArgumentNullException.
            Type typeObj = aObj.GetType("TalroRio.Provider.DataProvider.DBFactory", false);
            object obj = Activator.CreateInstance(typeObj);
            MethodInfo mi = typeObj.GetMethod("GetDbProvider");
            // GetDbProvider takes no arguments, hence the null argument list.
            return (DbProviderFactory)mi.Invoke(obj, null);
        }
        /// <summary>
        /// 以Connection物件來關閉連線
        /// </summary>
        /// <param name="conn"></param>
        private static void CloseConnection(DbConnection conn)
        {
            if (conn != null)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();

                conn.Dispose();
            }
        }
        /// <summary>
        /// 以CloseDataReader物件來關閉連線
        /// </summary>
        /// <param name="odr"></param>
        private static void CloseDataReader(DbDataReader odr)
        {
            if (odr != null)
            {
                if (!odr.IsClosed)
                    odr.Close();

                odr.Dispose();
            }
        }
        /// <summary>
        /// 以DataAdapter物件來關閉連線
        /// </summary>
        /// <param name="oda"></param>
        private static void CloseDataAdapter(DbDataAdapter oda)
        {
            if (oda != null)
                oda.Dispose();
        }
        /// <summary>
        /// 以Command物件來關閉連線
        /// </summary>
        /// <param name="cmd"></param>
        private static void CloseCommand(DbCommand cmd)
        {
            if (cmd != null)
            {
                // A parameter can belong to only one command's collection at a time, so clearing
                // it here lets the caller pass the same parameter objects to another call.
                cmd.Parameters.Clear();
                cmd.Dispose();
            }
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
            // Each helper skips null fields, so Dispose can follow any method, including one that
            // failed before every field was set.
            CloseCommand(cmd);
            CloseConnection(conn);
            CloseDataReader(odr);
            CloseDataAdapter(oda);
        }

        #endregion

    }
}
