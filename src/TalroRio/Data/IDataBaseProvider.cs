using System;
using System.Data;


namespace TalroRio.Data
{
    /// <summary>
    /// Extends IDisposable, so wrap each provider in a using block. The ExecuteDataSet overloads
    /// differ only by adding srcTable, then connectionKey, to the same command text.
    /// </summary>
    public interface IDataBaseProvider : IDataProvider, IDisposable
    {
          /// <summary>
          /// 执行SQL返回数据集
          /// </summary>
          /// <param name="cmdText"></param>
          /// <returns></returns>
        DataSet ExecuteDataSet(string cmdText);

          /// <summary>
          /// 填充数据集
          /// </summary>
          /// <param name="cmdText"></param>
          /// <param name="srcTable"></param>
          /// <returns></returns>
        DataSet ExecuteDataSet(string cmdText, string srcTable);

          /// <summary>
          /// 指定连接的数据填充
          /// </summary>
          /// <param name="cmdText"></param>
          /// <param name="srcTable"></param>
          /// <param name="connectionKey"></param>
          /// <returns></returns>
        DataSet ExecuteDataSet(string cmdText, string srcTable, string connectionKey);
    }
}
