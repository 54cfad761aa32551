/*
 * Runs SQL against Oracle through System.Data.OracleClient and returns affected-row counts,
 * scalars, readers, adapters or filled DataSets. It uses either the default connection string read
 * from configuration or one looked up by key. Each convenience overload builds a new
 * OracleConnection and delegates to an overload that takes that connection, which opens it through
 * PrepareCommand and attaches the command type, text and parameters. The static methods close
 * their own command and connection. The instance reader and adapter methods instead keep the
 * connection, command, reader and adapter in public fields, which Dispose releases. Connection
 * strings pass through connStringFormating before use.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Text.RegularExpressions;



namespace TalroRio.Data.DataProvider
{
    public class OracleProvider : IOracleProvider
    {
        /// <summary>
        /// These fields hold the objects from the most recent instance ExecuteReader or
        /// ExecuteDataAdapter call; each call overwrites them, and Dispose releases whatever they
        /// hold at that moment.
        /// </summary>
        public OracleConnection conn = null;
        public OracleCommand cmd = null;
        public OracleDataAdapter oda = null;
        public OracleDataReader odr = null;
        /// <summary>
        /// Read once when the type initialises; FunctionFormat later replaces it in place with its
        /// formatted form, and every default-connection overload builds from that value.
        /// </summary>
        private static string _oracleConnectionString = SuitConfigProvider.GetConnectionString("TalroRio.Data.Configuration.OracleConnectString");

        /// <summary>
        /// 执行增删改的方法，返回值：受影响的行数
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>受影响的行数</returns>

        #region 使用Connection String
        static public int ExecuteNonQuery(string cmdText)
        {
            // Formats the shared default string before a connection is built from it.
            FunctionFormat();
            return ExecuteNonQuery(cmdText, new OracleConnection(_oracleConnectionString), false, CommandType.Text, (OracleParameter[])null);
        }

        static public int ExecuteNonQuery(string cmdText, string connectionKey)
        {
            // A keyed string is formatted locally on each call and is not stored anywhere.
            string oracleConnectionString = connStringFormating(SuitConfigProvider.GetConnectionString(connectionKey));
            return ExecuteNonQuery(cmdText, new OracleConnection(oracleConnectionString), false, CommandType.Text, (OracleParameter[])null);
        }
        #endregion


        #region 使用Oracle Transaction
        /// <summary>
        /// Passing true lets the text hold several '!'-separated statements that run inside one
        /// transaction on the default connection.
        /// </summary>
        static public int ExecuteNonQuery(string cmdText, bool IsUsingOracleTransaction, CommandType cmdType, params OracleParameter[] commandParameters)
        {
            FunctionFormat();
            return ExecuteNonQuery(cmdText, new OracleConnection(_oracleConnectionString), IsUsingOracleTransaction, cmdType, commandParameters);
        }

        static public int ExecuteNonQuery(string cmdText, string connectionKey, bool IsUsingOracleTransaction, CommandType cmdType, params OracleParameter[] commandParameters)
        {
            string oracleConnectionString = connStringFormating(SuitConfigProvider.GetConnectionString(connectionKey));
            return ExecuteNonQuery(cmdText, new OracleConnection(oracleConnectionString), IsUsingOracleTransaction, cmdType, commandParameters);
        }

        /// <summary>
        /// Takes ownership of the passed connection: both branches close and dispose it before
        /// returning, so a caller cannot reuse it. Only the transactional branch splits the text
        /// into several statements; otherwise the whole text is sent as one command.
        /// </summary>
        static public int ExecuteNonQuery(string cmdText, OracleConnection connection, bool IsUsingOracleTransaction, CommandType cmdType, params OracleParameter[] commandParameters)
        {
            OracleCommand cmd = new OracleCommand();
            OracleConnection conn = connection;
            int val = -100;

            if (IsUsingOracleTransaction)
            {
                // Opened here because BeginTransaction needs an open connection; PrepareCommand
                // then sees it open and does not open it again.
                conn.Open();
                OracleTransaction trans = conn.BeginTransaction();

                try
                {
                    PrepareCommand(cmd, conn, trans, cmdType, cmdText, commandParameters);
                    //以字符串常量以外且非!=的!分隔多个sql命令
                    string[] sqlArry = Regex.Split(cmd.CommandText, "!(?!=)(?=(?:[^']*'[^']*')*[^']*$)");
                    // The lookahead splits only where the rest of the text holds an even number of
                    // single quotes, i.e. outside literals. Example: "update t set a='x!y'!delete
                    // from u where b!=1" gives two statements, since the first '!' has one quote
                    // after it and the last is followed by '='. Each piece reuses the same
                    // command, transaction and parameters, and val keeps only the last piece's row
                    // count.
                    foreach (string temp in sqlArry)  //多个sql命令在一个连接中执行
                    {
                        cmd.CommandText = temp;
                        val = cmd.ExecuteNonQuery();
                    }
                    // Commits only after every piece succeeded; any failure rolls all of them back
                    // and rethrows to the caller.
                    trans.Commit();
                }
                catch
                {
                    trans.Rollback();
                    throw;
                }
                finally
                {
                    CloseCommand(cmd);
                    CloseConnection(conn);
                    trans.Dispose();
                }
            }
            else
            {
                // The using disposes the passed connection on this branch whether or not the
                // command throws.
                using (OracleConnection con = conn)
                {
                    PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                    val = cmd.ExecuteNonQuery();
                    CloseCommand(cmd);
                }
            }
            return val;
        }
        #endregion


        /// <summary>
        /// 执行SQL中的字段，对应查询结果中的第一行第一列的值
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>查询结果中的第一行第一列的值</returns>

        #region 使用Connection String
        static public object ExecuteScalar(string cmdText)
        {
            FunctionFormat();
            return ExecuteScalar(cmdText, new OracleConnection(_oracleConnectionString), CommandType.Text, (OracleParameter[])null);
        }

        static public object ExecuteScalar(string cmdText, CommandType cmdType, params OracleParameter[] commandParameters)
        {
            FunctionFormat();
            return ExecuteScalar(cmdText, new OracleConnection(_oracleConnectionString), cmdType, commandParameters);
        }

        static public object ExecuteScalar(string cmdText, string connectionKey, CommandType cmdType, params OracleParameter[] commandParameters)
        {
            string oracleConnectionString = connStringFormating(SuitConfigProvider.GetConnectionString(connectionKey));
            return ExecuteScalar(cmdText, new OracleConnection(oracleConnectionString), cmdType, commandParameters);
        }
        #endregion

        #region 使用OracleConnection
        /// <summary>
        /// Disposes the passed connection on return; the value is the first column of the first row
        /// as ADO.NET ExecuteScalar reports it, null when there are no rows.
        /// </summary>
        static public object ExecuteScalar(string cmdText, OracleConnection connection, CommandType cmdType, params OracleParameter[] commandParameters)
        {
            OracleCommand cmd = new OracleCommand();
            object val;

            using (OracleConnection conn = connection)
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                val = cmd.ExecuteScalar();
                CloseCommand(cmd);
                return val;
            }
        }
        #endregion


        /// <summary>
        /// 执行SQL语句返回DataReader类的实例
        /// </summary>
        /// <param name="sql">sqlCommand</param>
        /// <returns>查询出来的结果放入OracleDataReader的实例中</returns>

        #region 使用Connection String
        public OracleDataReader ExecuteReader(string cmdText)
        {
            FunctionFormat();
            // Each reader overload also stores its result in odr, so calling Dispose on this
            // instance can close it.
            odr = ExecuteReader(cmdText, CommandType.Text, new OracleConnection(_oracleConnectionString));
            return odr;
        }

        public OracleDataReader ExecuteReader(string cmdText, CommandType cmdType, params OracleParameter[] commandParameters)
        {
            FunctionFormat();
            odr = ExecuteReader(cmdText, cmdType, new OracleConnection(_oracleConnectionString), commandParameters);
            return odr;
        }

        public OracleDataReader ExecuteReader(string cmdText, string connectionKey)
        {
            string oracleConnectionString = connStringFormating(SuitConfigProvider.GetConnectionString(connectionKey));
            odr = ExecuteReader(cmdText, CommandType.Text, new OracleConnection(oracleConnectionString));
            return odr;
        }

        public OracleDataReader ExecuteReader(string cmdText, CommandType cmdType, string connectionKey, params OracleParameter[] commandParameters)
        {
            string oracleConnectionString = connStringFormating(SuitConfigProvider.GetConnectionString(connectionKey));
            odr = ExecuteReader(cmdText, cmdType, new OracleConnection(oracleConnectionString), commandParameters);
            return odr;
        }
        #endregion


        #region 使用OracleConnection
        /// <summary>
        /// On success the connection stays open for the returned reader, and
        /// CommandBehavior.CloseConnection makes closing the reader close the connection too. On
        /// failure no reader exists to do that, so the connection is closed here before rethrowing.
        /// </summary>
        public OracleDataReader ExecuteReader(string cmdText, CommandType cmdType, OracleConnection connection, params OracleParameter[] commandParameters)
        {
            conn = connection;
            cmd = new OracleCommand();
            try
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                odr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                //未能返回OracleDataReader时由此关闭连接
                CloseConnection(conn);
                throw;
            }
            return odr;
        }
        #endregion


        /// <summary>
        /// 执行SQL并填充数据集至oda
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>

        #region 使用Connection String
        public OracleDataAdapter ExecuteDataAdapter(string cmdText)
        {
            FunctionFormat();
            oda = ExecuteDataAdapter(cmdText, CommandType.Text, new OracleConnection(_oracleConnectionString));
            return oda;
        }

        public OracleDataAdapter ExecuteDataAdapter(string cmdText, string connectionKey)
        {
            string oracleConnectionString = connStringFormating(SuitConfigProvider.GetConnectionString(connectionKey));
            oda = ExecuteDataAdapter(cmdText, CommandType.Text, new OracleConnection(oracleConnectionString));
            return oda;
        }

        public OracleDataAdapter ExecuteDataAdapter(string cmdText, CommandType cmdType, params OracleParameter[] commandParameters)
        {
            FunctionFormat();
            oda = ExecuteDataAdapter(cmdText, cmdType, new OracleConnection(_oracleConnectionString), commandParameters);
            return oda;
        }

        public OracleDataAdapter ExecuteDataAdapter(string cmdText, CommandType cmdType, string connectionKey, params OracleParameter[] commandParameters)
        {
            string oracleConnectionString = connStringFormating(SuitConfigProvider.GetConnectionString(connectionKey));
            oda = ExecuteDataAdapter(cmdText, cmdType, new OracleConnection(oracleConnectionString), commandParameters);
            return oda;
        }
        #endregion


        #region 使用OracleConnection
        /// <summary>
        /// PrepareCommand has already opened the adapter's connection and nothing here closes it,
        /// so it stays open until Dispose releases conn, cmd and oda. Fill on an open connection
        /// leaves it open.
        /// </summary>
        public OracleDataAdapter ExecuteDataAdapter(string cmdText, CommandType cmdType, OracleConnection connection, params OracleParameter[] commandParameters)
        {
            cmd = new OracleCommand();
            conn = connection;
            PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
            oda = new OracleDataAdapter(cmd);
            return oda;
        }
        #endregion


        /// <summary>
        /// 执行SQL，返回数据集
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        #region 使用Connection String
        public DataSet ExecuteDataSet(string cmdText)
        {
            // Fills through the matching adapter overload; Dispose in finally then releases this
            // instance's stored connection, command and adapter whether or not Fill threw.
            using (DataSet ds = new DataSet())
            {
                try
                {
                    ExecuteDataAdapter(cmdText).Fill(ds);
                }
                finally
                {
                    this.Dispose();
                }
                return ds;
            }
        }

        /// <summary>
        /// Same as the default overload, except that the connection string comes from the
        /// configuration entry named by connectionKey.
        /// </summary>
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
                    this.Dispose();
                }
                return ds;
            }
        }

        /// <summary>
        /// Fill(ds, srcTable) names the first result table srcTable instead of ADO.NET's default
        /// "Table".
        /// </summary>
        public DataSet ExecuteDataSet(string cmdText, CommandType cmdType, string srcTable, string connectionKey, params OracleParameter[] commandParameters)
        {
            using (DataSet ds = new DataSet())
            {
                try
                {
                    ExecuteDataAdapter(cmdText, cmdType, connectionKey, commandParameters).Fill(ds, srcTable);
                }
                finally
                {
                    this.Dispose();
                }
                return ds;
            }
        }

        /// <summary>
        /// Uses the default connection string with the given command type, parameters and result
        /// table name.
        /// </summary>
        public DataSet ExecuteDataSet(string cmdText, CommandType cmdType, string srcTable, params OracleParameter[] commandParameters)
        {
            using (DataSet ds = new DataSet())
            {
                try
                {
                    ExecuteDataAdapter(cmdText, cmdType, commandParameters).Fill(ds, srcTable);
                }
                finally
                {
                    this.Dispose();
                }
                return ds;
            }
        }

        /// <summary>
        /// Uses the default connection as plain text and names the result table srcTable.
        /// </summary>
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
                    this.Dispose();
                }
                return ds;
            }
        }

        /// <summary>
        /// Resolves the connection by key, runs plain text and names the result table srcTable.
        /// </summary>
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
                    this.Dispose();
                }
                return ds;
            }
        }
        #endregion


        /// <summary>
        /// 准备要执行的Command对象，添加参数的过程
        /// </summary>
        /// <param name="cmd">Command对象</param>
        /// <param name="conn">OracleConnection对象</param>
        /// <param name="trans">OracleTransaction对象</param>
        /// <param name="cmdType">CommandType对象</param>
        /// <param name="cmdText">Sql语句</param>
        /// <param name="commandParameters">要添加的参数用OracleParameter对象来表示，不需要则传null</param>

        private static void PrepareCommand(OracleCommand cmd, OracleConnection conn, OracleTransaction trans, CommandType cmdType, string cmdText, OracleParameter[] commandParameters)
        {
            // Opens only a connection that is not already open, which lets the transactional path
            // open it itself beforehand.
            if (conn.State != ConnectionState.Open)
                conn.Open();

            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            cmd.CommandType = cmdType;

            if (trans != null)
                cmd.Transaction = trans;

            // A null array adds nothing; the given OracleParameter objects stay attached to cmd
            // until CloseCommand clears the collection.
            if (commandParameters != null)
            {
                foreach (OracleParameter parameter in commandParameters)
                    cmd.Parameters.Add(parameter);
            }
        }

        /// <summary>     
        /// Bool 值转换成 Oracle Y/N     
        /// </summary>     
        /// <param name="value"></param>     
        /// <returns></returns>     
        public static string Bool2OraBit(bool value)
        {
            // Maps true to "Y" and false to "N", the form that OraBit2Bool reads back.
            if (value) return "Y"; else return "N";
        }

        /// <summary>
        /// Oracle Y/N值转换成 Bool 值.     
        /// </summary>     
        /// <param name="value"></param>     
        /// <returns></returns>     
        public static bool OraBit2Bool(string value)
        {
            // Only the exact uppercase "Y" gives true; "y", "N" and "" give false, and a null
            // value throws because Equals is called on it.
            if (value.Equals("Y")) return true; else return false;
        }
        
        /// <summary>
        /// 格式化默认连接串
        /// </summary>
        private static void FunctionFormat()
        {
            // Overwrites the static field, so later calls and every connection built from the
            // default use the formatted string.
            _oracleConnectionString = connStringFormating(_oracleConnectionString);        
        }

        private static string  connStringFormating(string connString)
        {
            // Null or empty strings are returned unchanged.
            if ( null!= connString && connString!= String.Empty)
            {
                //不包含Data Source的进行加密串解密
                if (connString.IndexOf("Data Source") < 0)
                {
                    // A string lacking the case-sensitive text "Data Source" is passed, together
                    // with the TokenKey configuration item, through StrengthDecrypting, and the
                    // result is used as the connection string.
                    connString = TalroRio.Security.Cryptography.Cryptography.StrengthDecrypting(connString,SuitConfigProvider.GetItem("TalroRio.Security.Configuration.TokenKey"));
                }
            }

            return connString;       
        }

        /// <summary>
        /// The release helpers ignore null and close before disposing, so Dispose can call them on
        /// fields that were never set.
        /// </summary>
        private static void CloseConnection(OracleConnection conn)
        {
            if (conn != null)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                conn.Dispose();
            }
        }

        private static void CloseDataReader(OracleDataReader odr)
        {
            if (odr != null)
            {
                if (!odr.IsClosed)
                    odr.Close();
                odr.Dispose();
            }
        }

        private static void CloseDataAdapter(OracleDataAdapter oda)
        {
            if (oda != null)
                oda.Dispose();
        }

        private static void CloseCommand(OracleCommand cmd)
        {
            if (cmd != null)
            {
                // Clears the parameters so they are detached from this command before it is
                // disposed.
                cmd.Parameters.Clear();
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Releases the stored command, connection, reader and adapter, in that order. The static
        /// methods use locals and never set these fields, so only objects from the instance reader
        /// and adapter calls are affected.
        /// </summary>
        public void Dispose()
        {
            CloseCommand(this.cmd);
            CloseConnection(this.conn);
            CloseDataReader(this.odr);
            CloseDataAdapter(this.oda);
        }
    }
}
