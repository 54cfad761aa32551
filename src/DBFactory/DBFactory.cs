using System.Data.Common;
using System.Data.SqlClient;

namespace TalroRio.Provider.DataProvider
{
    /// <summary>
    /// DBProvider 的資料庫提供者插件。
    /// 由 TalroRio.Provider.DataProvider.CfgDllName 指定的 dll 載入，提供 SQL Server 的 DbProviderFactory
    /// </summary>
    public class DBFactory
    {
        /// <summary>
        /// 取得 DBProvider 使用的 DbProviderFactory
        /// </summary>
        /// <returns>SQL Server 的 DbProviderFactory</returns>
        public DbProviderFactory GetDbProvider()
        {
            // DBProvider loads this type and calls GetDbProvider by name through reflection, so
            // both names must stay as they are.
            return SqlClientFactory.Instance;
        }
    }
}
