using System.Data;
using System.Data.SqlClient;


namespace TalroRio.Data
{
    /// <summary>
    /// Every SqlDataReader returned here holds its connection open while reading, so callers must
    /// close it, for example in a using block.
    /// </summary>
    public interface ISqlServerProvider : IDataBaseProvider
    {
        /// <summary>
        /// 执行Sql语句并将结果填充到SqlDateReader实例中
        /// </summary>
        /// <param name="cmdText"></param>
        /// <returns></returns>
        SqlDataReader ExecuteReader(string cmdText);

         /// <summary>
         /// 指定执行的命令参数执行Sql语句并将结果填充到SqlDateReader实例中
         /// </summary>
         /// <param name="cmdText"></param>
         /// <param name="cmdType"></param>
         /// <param name="commandParameters"></param>
         /// <returns></returns>
        SqlDataReader ExecuteReader(string cmdText, CommandType cmdType, params SqlParameter[] commandParameters);

          /// <summary>
          /// 指定执行的命令参数执行Sql语句并将结果填充到SqlDateReader实例中,并根据键值从配置文件中取值
          /// </summary>
          /// <param name="cmdText"></param>
          /// <param name="cmdType"></param>
          /// <param name="connectionKey"></param>
          /// <param name="commandParameters"></param>
          /// <returns></returns>
        SqlDataReader ExecuteReader(string cmdText, CommandType cmdType,string connectionKey,params SqlParameter[] commandParameters);

          /// <summary>
          /// 指定连接引擎，并将结果填充到入SqlDateReader实例中
          /// </summary>
          /// <param name="cmdText"></param>
          /// <param name="connectionKey"></param>
          /// <returns></returns>
        SqlDataReader ExecuteReader(string cmdText, string connectionKey);

          /// <summary>
          ///  执行Sql命令,进而填充DataSet的数据集
          /// </summary>
          /// <param name="cmdText"></param>
          /// <returns></returns>
        SqlDataAdapter ExecuteDataAdapter(string cmdText);

         /// <summary>
         /// 指定连接引擎映射数据
         /// </summary>
         /// <param name="cmdText"></param>
         /// <param name="connectionKey"></param>
         /// <returns></returns>
        SqlDataAdapter ExecuteDataAdapter(string cmdText,string connectionKey);

          /// <summary>
          /// 指定连接引擎，执行命令映射数据
          /// </summary>
          /// <param name="cmdText"></param>
          /// <param name="cmdType"></param>
          /// <param name="commandParameters"></param>
          /// <returns></returns>
        SqlDataAdapter ExecuteDataAdapter(string cmdText, CommandType cmdType, params SqlParameter[] commandParameters);

        /// <summary>
        /// When no parameters are passed, commandParameters is an empty array. A string after
        /// cmdType is taken as connectionKey, never as a parameter value.
        /// </summary>
        SqlDataAdapter ExecuteDataAdapter(string cmdText, CommandType cmdType, string connectionKey, params SqlParameter[] commandParameters);

        /// <summary>
        /// A call with only three arguments picks this overload. Adding a fourth string argument
        /// picks the connectionKey overload below.
        /// </summary>
        DataSet ExecuteDataSet(string cmdText, CommandType cmdType, string srcTable, params SqlParameter[] commandParameters);

        DataSet ExecuteDataSet(string cmdText, CommandType cmdType, string srcTable, string connectionKey,params SqlParameter[] commandParameters);
       
    }
}
