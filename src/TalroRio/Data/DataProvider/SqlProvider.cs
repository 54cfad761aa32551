/*
 * Runs SQL Server commands through ADO.NET. Each call gets its SqlConnection from the default
 * connection string read once into a static field, from a configuration key, or from the caller,
 * and passes it to one core overload per operation. The static ExecuteNonQuery and ExecuteScalar
 * overloads open, run and close their connection within the call. The instance ExecuteReader and
 * ExecuteDataAdapter overloads store the connection, command, reader and adapter in public fields
 * and leave them open, so the reader or adapter still works after return. Dispose releases those
 * fields, and each ExecuteDataSet overload calls it after filling. PrepareCommand is the shared
 * step that opens the connection and binds text, type, transaction and parameters.
 */
using System;
using System.Data.SqlClient;
using System.Data;
namespace TalroRio.Data.DataProvider
{
    /// <summary>
    /// 数据层操作Sql Server数据库方法类
    /// </summary>
    public class SqlProvider : ISqlServerProvider, IDataBaseProvider, IDataProvider, IDisposable
    {
        #region Fields
        /// <summary>
        /// Initialized before the type is first used; every overload that takes neither a
        /// connection nor a connection key uses this string.
        /// </summary>
        private static String _sqlConnectionString = SuitConfigProvider.GetConnectionString("TalroRio.Data.Configuration.SqlServerConnectString");
        /// <summary>
        /// Hold the objects made by the latest instance ExecuteReader or ExecuteDataAdapter call on
        /// this object; a new call overwrites them, so Dispose releases only the latest set. The
        /// static methods use locals and never touch these fields.
        /// </summary>
        public SqlConnection conn;
        public SqlCommand cmd;
        public SqlDataReader sdr;
        public SqlDataAdapter sda;
        #endregion

    #region ExecuteNonQuery
        /// <summary>
        /// 执行带参数使用事务控制的SQL语句
        /// </summary>
        /// <param name="cmdText">带参数的SQL语句</param>        
        /// <param name="connection">数据库连接</param>
        /// <param name="cmdType">SQL语句类型</param>
        /// <param name="commandParameters">执行语句的参数</param>
        public static int ExecuteNonQuery(string cmdText, bool IsUsingSqlTransaction, SqlConnection connection, CommandType cmdType, params SqlParameter[] commandParameters)
        {
            // Whatever the outcome, the connection is closed and disposed before this returns or
            // throws, so a caller-supplied connection should be fresh for each call rather than
            // shared with later work.
            SqlCommand cmd = new SqlCommand();
            SqlConnection conn = connection;
            int val = -100;

            // With a transaction the connection is opened here, because BeginTransaction needs an
            // open connection; PrepareCommand then finds it Open and skips its own Open call.
            if (IsUsingSqlTransaction)
            {
                conn.Open();
                SqlTransaction trans = conn.BeginTransaction();
                try
                {
                    PrepareCommand(cmd, conn, trans, cmdType, cmdText, commandParameters);
                    val = cmd.ExecuteNonQuery();
                    trans.Commit();
                }
                catch
                {
                    // Any failure in binding or execution rolls back and rethrows the original
                    // exception unchanged; since one command runs per transaction, only that
                    // command's changes are undone.
                    trans.Rollback();
                    throw;
                }
                finally
                {
                    // Cleanup clears the command's parameters so the caller's SqlParameter objects
                    // can be added to another command, and closes the connection before the
                    // transaction object is disposed.
                    CloseCommand(cmd);
                    CloseConnection(conn);
                    trans.Dispose();
                }
            }
            else
            {
                try
                {
                    // Without a transaction PrepareCommand opens the connection and the statement
                    // runs in SQL Server's autocommit mode; there is no catch, so errors propagate
                    // after the command and connection are released.
                    PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                    //调用 ExecuteNonQuery，并返回受影响的行数
                    val = cmd.ExecuteNonQuery();
                }                
                finally
                {
                    CloseCommand(cmd);
                    CloseConnection(conn);
                }
            }
            return val;
        }

        /// <summary>
        /// 执行带参数使用事务控制的SQL语句
        /// </summary>
        /// <param name="cmdText">带参数的SQL语句</param>   
        /// <param name="connectionKey">数据连接字符串Key值</param>
        /// <param name="cmdType">SQL语句类型</param>
        /// <param name="commandParameters">执行语句的参数</param>
        public static int ExecuteNonQuery(string cmdText, string connectionKey, bool IsUsingSqlTransaction, CommandType cmdType, params SqlParameter[] commandParameters)
        {
            // The wrapper overloads only build a new SqlConnection and delegate to the core
            // overload, which disposes it; parameter order tells them apart, e.g. (text, key,
            // bool, type) looks the key up while (text, bool, type) uses the default string.
            return ExecuteNonQuery(cmdText, IsUsingSqlTransaction, new SqlConnection(SuitConfigProvider.GetConnectionString(connectionKey)), cmdType, commandParameters);
        }
        /// <summary>
        /// 执行带参数使用事务控制的SQL语句
        /// </summary>
        /// <param name="cmdText">带参数的SQL语句</param>     
        /// <param name="cmdType">SQL语句类型</param>
        /// <param name="commandParameters">执行语句的参数</param>
        public static int ExecuteNonQuery(string cmdText, bool IsUsingSqlTransaction, CommandType cmdType, params SqlParameter[] commandParameters)
        {
            return ExecuteNonQuery(cmdText, IsUsingSqlTransaction, new SqlConnection(_sqlConnectionString), cmdType, commandParameters);
        }

        /// <summary>
        /// 执行带参数非使用事务控制的SQL语句
        /// </summary>
        /// <param name="cmdText">带参数的SQL语句</param> 
        /// <param name="connectionKey">数据连接字符串Key值</param>
        /// <param name="cmdType">SQL语句类型</param>
        /// <param name="commandParameters">执行语句的参数</param>
        public static int ExecuteNonQuery(string cmdText, CommandType cmdType, string connectionKey, params SqlParameter[] commandParameters)
        {
            // This overload and the two below always pass false, so they never open a transaction.
            return ExecuteNonQuery(cmdText, false, new SqlConnection(SuitConfigProvider.GetConnectionString(connectionKey)), cmdType, commandParameters);
        }

        /// <summary>
        /// 执行非带参数非使用事务控制的SQL语句
        /// </summary>
        /// <param name="cmdText">SQL语句</param> 
        public static int ExecuteNonQuery(string cmdText)
        {
            // Passes null parameters, which PrepareCommand skips; a caller of a params overload
            // who supplies no parameters passes an empty array instead, and that binds nothing
            // too.
            return ExecuteNonQuery(cmdText, false, new SqlConnection(_sqlConnectionString), CommandType.Text, null);
        }

        /// <summary>
        /// 执行非带参数非使用事务控制的SQL语句
        /// </summary>
        /// <param name="cmdText">SQL语句</param> 
        /// <param name="connectionKey">数据连接字符串Key值</param>
        public static int ExecuteNonQuery(string cmdText, string connectionKey)
        {
            return ExecuteNonQuery(cmdText, false, new SqlConnection(SuitConfigProvider.GetConnectionString(connectionKey)), CommandType.Text, null);
        }
    #endregion

    #region ExecuteReader
        /// <summary>
        /// 使用 SqlDataReader 实现读取数据库，提供一种只读的SqlDataReader
        /// </summary>
        /// <remarks>
        /// 请注意使用方先声明：
        /// SqlDataReader sdr = null;
        /// 再调用本方法，这样设计是为了方便代码易读，
        /// 调用方请自行关闭用完后的SqlDataReader
        /// 如：sdr.Close();
        /// </remarks>
        /// <param name="cmdText">带参数的SQL语句</param>        
        /// <param name="connection">数据库连接</param>
        /// <param name="cmdType">SQL语句类型</param>
        /// <param name="commandParameters">执行语句的参数</param>
        public SqlDataReader ExecuteReader(string cmdText, CommandType cmdType, SqlConnection connection, params SqlParameter[] commandParameters)
        {
            // CommandBehavior.CloseConnection ties the connection to the reader: closing or
            // disposing the returned reader closes the connection, so the caller must close it. On
            // failure the connection is closed in the catch and the exception is rethrown; the
            // command stays in cmd until Dispose.
            conn = connection;
            cmd = new SqlCommand();
            try
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                sdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                //未能返回SqlDataReader时由此关闭连接
                CloseConnection(conn);
                throw;
            }

            return sdr;
        }

        /// <summary>
        /// 使用 SqlDataReader 实现读取数据库，提供一种只读的SqlDataReader
        /// </summary>
        /// <remarks>
        /// 请注意使用方先声明：
        /// SqlDataReader sdr = null;
        /// 再调用本方法，这样设计是为了方便代码易读，
        /// 调用方请自行关闭用完后的SqlDataReader
        /// 如：sdr.Close();
        /// </remarks>
        /// <param name="cmdText">带参数的SQL语句</param>        
        /// <param name="connectionKey">数据连接字符串Key值</param>
        /// <param name="cmdType">SQL语句类型</param>
        /// <param name="commandParameters">执行语句的参数</param>
        public SqlDataReader ExecuteReader(string cmdText, CommandType cmdType, string connectionKey, params SqlParameter[] commandParameters)
        {
            // Each wrapper stores into sdr the same reader the core overload already stored, with
            // a new connection built from the key or the default string.
            sdr = ExecuteReader(cmdText, cmdType, new SqlConnection(SuitConfigProvider.GetConnectionString(connectionKey)), commandParameters);
            return sdr;
        }

        /// <summary>
        /// 使用 SqlDataReader 实现读取数据库，提供一种只读的SqlDataReader
        /// </summary>
        /// <remarks>
        /// 请注意使用方先声明：
        /// SqlDataReader sdr = null;
        /// 再调用本方法，这样设计是为了方便代码易读，
        /// 调用方请自行关闭用完后的SqlDataReader
        /// 如：sdr.Close();
        /// </remarks>
        /// <param name="cmdText">带参数的SQL语句</param>        
        /// <param name="cmdType">SQL语句类型</param>
        /// <param name="commandParameters">执行语句的参数</param>
        public SqlDataReader ExecuteReader(string cmdText, CommandType cmdType, params SqlParameter[] commandParameters)
        {
            sdr = ExecuteReader(cmdText, cmdType, new SqlConnection(_sqlConnectionString), commandParameters);
            return sdr;
        }

        /// <summary>
        /// 使用 SqlDataReader 实现读取数据库，提供一种只读的SqlDataReader
        /// </summary>
        /// <remarks>
        /// 请注意使用方先声明：
        /// SqlDataReader sdr = null;
        /// 再调用本方法，这样设计是为了方便代码易读，
        /// 调用方请自行关闭用完后的SqlDataReader
        /// 如：sdr.Close();
        /// </remarks>
        /// <param name="cmdText">SQL语句</param>        
        public SqlDataReader ExecuteReader(string cmdText)
        {
            // Plain text command with null parameters on a new connection from the default string.
            sdr = ExecuteReader(cmdText, CommandType.Text, new SqlConnection(_sqlConnectionString), null);
            return sdr;
        }

        /// <summary>
        /// 使用 SqlDataReader 实现读取数据库，提供一种只读的SqlDataReader
        /// </summary>
        /// <remarks>
        /// 请注意使用方先声明：
        /// SqlDataReader sdr = null;
        /// 再调用本方法，这样设计是为了方便代码易读，
        /// 调用方请自行关闭用完后的SqlDataReader
        /// 如：sdr.Close();
        /// </remarks>
        /// <param name="cmdText">SQL语句</param>        
        /// <param name="connectionKey">数据连接字符串Key值</param>       
        public SqlDataReader ExecuteReader(string cmdText, string connectionKey)
        {
            sdr = ExecuteReader(cmdText, CommandType.Text, new SqlConnection(SuitConfigProvider.GetConnectionString(connectionKey)), null);
            return sdr;
        }
    #endregion

    #region ExecuteScalar
        /// <summary>
        /// 执行带参数的SQL语句，返回结果集中的第一行第一列
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="connection">数据库连接</param>
        /// <param name="cmdType">SQL语句类型</param>
        /// <param name="commandParameters">SQL语句的参数</param>
        public static object ExecuteScalar(string cmdText, SqlConnection connection, CommandType cmdType, params SqlParameter[] commandParameters)
        {
            SqlCommand cmd = new SqlCommand();
            SqlConnection conn = connection;
            // The using block disposes the connection, caller-supplied or not, when the block is
            // left, whether by return or by exception.
            using (conn)
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                //调用 ExecuteScalar，并返回查询结果的第一行第一列
                Object objResult = cmd.ExecuteScalar();
                // The scalar value does not depend on the command, so clearing parameters and
                // disposing the command before returning it is allowed.
                CloseCommand(cmd);
                // The result is null when the query returns no rows and DBNull.Value when the
                // first column of the first row is NULL, so callers have to check for both.
                return objResult;
            }
        }

        /// <summary>
        /// 执行带参数的SQL语句，返回结果集中的第一行第一列
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="cmdType">SQL语句类型</param>
        /// <param name="commandParameters">SQL语句的参数</param>
        public static object ExecuteScalar(string cmdText, CommandType cmdType, params SqlParameter[] commandParameters)
        {
            return ExecuteScalar(cmdText, new SqlConnection(_sqlConnectionString), cmdType, commandParameters);
        }

        /// <summary>
        /// 执行非带参数的SQL语句，返回结果集中的第一行第一列
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        public static object ExecuteScalar(string cmdText)
        {
            return ExecuteScalar(cmdText, new SqlConnection(_sqlConnectionString), CommandType.Text, null);
        }

        /// <summary>
        /// 执行带参数的SQL语句，返回结果集中的第一行第一列
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="cmdType">SQL语句类型</param>
        /// <param name="connectionKey">数据库连接字符串Key值</param>
        /// <param name="commandParameters">SQL语句的参数</param>
        public static object ExecuteScalar(string cmdText, string connectionKey, CommandType cmdType, params SqlParameter[] commandParameters)
        {
            return ExecuteScalar(cmdText, new SqlConnection(SuitConfigProvider.GetConnectionString(connectionKey)), cmdType, commandParameters);
        }
    #endregion

    #region ExecuteDataSet & ExecuteDataAdapter
        /// <summary>
        /// 执行非带参数SQL语句，返回SqlDataAdapter
        /// </summary>
        /// <remarks>
        /// 调用方的连接将自动释放
        /// </remarks>
        /// <param name="cmdText">SQL语句</param>       
        /// <returns>SqlDataAdapter</returns>
        public SqlDataAdapter ExecuteDataAdapter(string cmdText)
        {
            // The wrapper overloads differ only in where the connection comes from and whether
            // parameters are passed; each stores the adapter in sda.
            sda = ExecuteDataAdapter(cmdText,CommandType.Text,new SqlConnection(_sqlConnectionString),null);
            return sda;
        }

        /// <summary>
        /// 执行非带参数SQL语句，返回SqlDataAdapter
        /// </summary>
        /// <remarks>
        /// 调用方的连接将自动释放
        /// </remarks>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="connectionKey">数据库连接字符串Key值</param>
        /// <returns>SqlDataAdapter</returns>
        public SqlDataAdapter ExecuteDataAdapter(string cmdText, string connectionKey)
        {
            sda=ExecuteDataAdapter(cmdText,CommandType.Text,new SqlConnection(SuitConfigProvider.GetConnectionString(connectionKey)),null);
            return sda;
        }

        /// <summary>
        /// 执行带参数SQL语句，返回SqlDataAdapter
        /// </summary>
        /// <remarks>
        /// 调用方的连接将自动释放
        /// </remarks>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="cmdType">SQL语句类型</param>
        /// <param name="commandParameters">SQL语句的参数</param>
        /// <returns>SqlDataAdapter</returns>
        public SqlDataAdapter ExecuteDataAdapter(string cmdText, CommandType cmdType, params SqlParameter[] commandParameters)
        {
            sda = ExecuteDataAdapter(cmdText,cmdType,new SqlConnection(_sqlConnectionString),commandParameters);
            return sda;
        }

        /// <summary>
        /// 执行带参数SQL语句，返回SqlDataAdapter
        /// </summary>
        /// <remarks>
        /// 调用方的连接将自动释放
        /// </remarks>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="connectionKey">数据库连接字符串Key值</param>
        /// <param name="cmdType">SQL语句类型</param>
        /// <param name="commandParameters">SQL语句的参数</param>
        /// <returns>SqlDataAdapter</returns>
        public SqlDataAdapter ExecuteDataAdapter(string cmdText, CommandType cmdType, string connectionKey, params SqlParameter[] commandParameters)
        {
            sda=ExecuteDataAdapter(cmdText,cmdType,new SqlConnection(SuitConfigProvider.GetConnectionString(connectionKey)),commandParameters);
            return sda;
        }

        public SqlDataAdapter ExecuteDataAdapter(string cmdText, CommandType cmdType, SqlConnection connection, params SqlParameter[] commandParameters)
        {            
            // The connection is opened here and left open, and the adapter's SelectCommand is this
            // command. No SQL runs until Fill; because Fill leaves an already open connection
            // open, conn stays open until Dispose closes it.
            conn = connection;
            cmd = new SqlCommand();
            PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
            sda = new SqlDataAdapter(cmd);
            return sda;
        }

        /// <summary>
        /// 使用DataSet返回以非带参方法执行SQL语句所得数据集
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        /// <returns>SQL语句所得数据集</returns>
        public DataSet ExecuteDataSet(string cmdText)
        {
            // The finally calls Dispose whether Fill succeeds or throws, releasing the command,
            // connection and adapter stored by ExecuteDataAdapter, and also any reader still held
            // in sdr from an earlier ExecuteReader on this instance.
            using (System.Data.DataSet ds = new System.Data.DataSet())
            {
                try
                {
                    ExecuteDataAdapter(cmdText).Fill(ds);
                }
                finally
                {
                    Dispose();
                }
                return ds;
            }
        }

        /// <summary>
        /// 使用DataSet返回以带参方法执行SQL语句所得数据集
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="cmdType">命令类型(存储过程, 文本, 等等)</param>        
        /// <param name="srcTable">DataSet(临时表名字)</param>
        /// <param name="commandParameters">SQL命令参数</param>
        /// <returns>SQL语句所得数据集</returns>
        public DataSet ExecuteDataSet(string cmdText, CommandType cmdType, string srcTable, params SqlParameter[] commandParameters)
        {
            using (System.Data.DataSet ds = new System.Data.DataSet())
            {
                try
                {
                    // srcTable names the DataTable that Fill creates or fills, so the rows are at
                    // ds.Tables[srcTable]; overloads without srcTable use the adapter's default
                    // name "Table".
                    ExecuteDataAdapter(cmdText,cmdType,commandParameters).Fill(ds,srcTable);
                }
                finally
                {
                    Dispose();
                }
                return ds;
            }
        }

        /// <summary>
        /// 使用DataSet返回以带参方法执行SQL语句所得数据集
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="cmdType">命令类型(存储过程, 文本, 等等)</param>        
        /// <param name="srcTable">DataSet(临时表名字)</param>
        /// <param name="connectionKey">数据库连接字符串Key值</param>
        /// <param name="commandParameters">SQL命令参数</param>
        /// <returns>SQL语句所得数据集</returns>
        public DataSet ExecuteDataSet(string cmdText, CommandType cmdType, string srcTable, string connectionKey, params SqlParameter[] commandParameters)
        {
            using (System.Data.DataSet ds = new System.Data.DataSet())
            {
                try
                {
                    // Same as above, but the connection key picks the connection string through
                    // SuitConfigProvider.
                    ExecuteDataAdapter(cmdText, cmdType, connectionKey,commandParameters).Fill(ds, srcTable);
                }
                finally
                {
                    Dispose();
                }
                return ds;
            }
        }

        /// <summary>
        /// 使用DataSet返回以非带参方法执行SQL语句所得数据集
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="srcTable">DataSet(临时表名字)</param>
        /// <returns>SQL语句所得数据集</returns>
        public DataSet ExecuteDataSet(string cmdText, string srcTable)
        {
            using (System.Data.DataSet ds = new System.Data.DataSet())
            {
                try
                {
                    // Non-parameterized text query on the default connection, filled into the
                    // table named srcTable.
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
        /// 使用DataSet返回以非带参方法执行SQL语句所得数据集
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="srcTable">DataSet(临时表名字)</param>
        /// <param name="connectionKey">数据库连接字符串Key值</param>
        /// <returns>SQL语句所得数据集</returns>
        public DataSet ExecuteDataSet(string cmdText, string srcTable, string connectionKey)
        {
            using (System.Data.DataSet ds = new System.Data.DataSet())
            {
                try
                {
                    // The two-string ExecuteDataAdapter overload reads the second argument as a
                    // connection key.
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

    #region 通用(内部)方法 - PrepareCommand, CloseConnection, CloseDataReader, CloseDataAdapter, CloseCommand
        /// <summary>
        /// 准备用来执行命令的对象
        /// </summary>
        /// <param name="cmd">SqlCommand 对象</param>
        /// <param name="conn">SqlConnection 对象</param>
        /// <param name="trans">SqlTransaction 对象</param>
        /// <param name="cmdType">Cmd 类型例如 存储过程 或者 文本</param>
        /// <param name="cmdText">Command 文本，例如： Select * from Products</param>
        /// <param name="cmdParms">执行命令的参数</param>
        private static void PrepareCommand(SqlCommand cmd, SqlConnection conn, SqlTransaction trans, CommandType cmdType, string cmdText, SqlParameter[] cmdParms)
        {
            //判断数据库连接状态
            if (conn.State != ConnectionState.Open)
                conn.Open();

            // A connection that is already Open, such as one opened for a transaction, is reused.
            // The transaction must belong to this connection, and it is set only when one is
            // given.
            cmd.Connection = conn;
            cmd.CommandText = cmdText;

            if (trans != null)
                cmd.Transaction = trans;

            cmd.CommandType = cmdType;

            // Each parameter object is added as is. A SqlParameter already held by another
            // command's collection makes Add throw, which is why CloseCommand clears the
            // collection.
            if (cmdParms != null)
            {
                foreach (SqlParameter parm in cmdParms)
                    cmd.Parameters.Add(parm);
            }
        }

        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        private static void CloseConnection(SqlConnection conn)
        {
            // Accepts null and connections in any state, so callers can run it from finally blocks
            // however far execution got.
            if (conn != null)
            {
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// 关闭SqlDataReader
        /// </summary>
        private static void CloseDataReader(SqlDataReader sdr)
        {
            // Accepts null and an already closed reader; closing a reader opened with
            // CommandBehavior.CloseConnection also closes its connection.
            if (sdr != null)
            {
                if (!sdr.IsClosed)
                    sdr.Close();
                sdr.Dispose();
            }
        }

        /// <summary>
        /// 关闭SqlDataAdapter
        /// </summary>
        private static void CloseDataAdapter(SqlDataAdapter sda)
        {
            if (sda != null)
            {
                // Disposing the adapter does not close the connection its SelectCommand uses;
                // CloseConnection handles that.
                sda.Dispose();
            }
        }

        /// <summary>
        /// 关闭 SqlCommand 对象
        /// </summary>
        private static void CloseCommand(SqlCommand cmd)
        {
            if (cmd != null)
            {
                // Clearing first detaches the caller's parameter objects so they can be reused.
                cmd.Parameters.Clear();
                cmd.Dispose();
            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Releases the objects last stored in the fields, closing the connection before the
        /// reader; calling it while a reader returned by ExecuteReader is still being read ends
        /// that read. The fields keep their references afterwards until the next Execute call
        /// overwrites them.
        /// </summary>
        public void Dispose()
        {
            CloseCommand(this.cmd);
            CloseConnection(this.conn);
            CloseDataReader(this.sdr);
            CloseDataAdapter(this.sda);
        }
        #endregion
    }
}
