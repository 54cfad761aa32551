/*
 * Bundles the ADO.NET objects from one data-access step (two readers, two adapters, a DataSet, a
 * table and a row) plus file text, so callers can pass one object and see it through whichever
 * container interface they need. Only the DataSet and the file text can be moved out of the
 * instance. The constructor picks no cache, the application-wide HttpRuntime cache or the
 * per-request HttpContext cache, and those two properties then read and write a cache entry keyed
 * by the cache name plus a fixed suffix instead of a field. Every other member is a plain
 * per-instance field. Dispose reads the DataSet out before clearing its cache entries, then
 * disposes each object still assigned.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.OracleClient;

namespace TalroRio.Data.ContainerDefiner
{
    /// <summary>
    /// 添加所有提供者容器，容器定义类型如下：
    /// IDataContainer、ISqlContainer、IOracleContainer、
    /// IHttpContainer、IHttpCookieContainer、IHttpHeaderContainer
    /// ISecurityContainer、ISecurityRoleContainer、ISecurityUserContainer
    /// 此定义类型旨在使得开发者明确知道自己在用什么类型的容器，
    /// 以免自己编写的一系列业务应用中容器互相依赖、高度偶合，
    /// 导致应用程序具体某方面需求改动。
    /// 请注意：实现IDisposable接口为安全处理跳出using后的释放资源
    /// </summary>
    public class ContainerDefine : ISqlContainer,
        IOracleContainer, IDataContainer, IFileContainer,
        IDisposable
    {
        /// <summary>
        /// Readers and adapters are only stored here, never opened or executed; whoever assigns
        /// them decides their state, and Dispose disposes whatever is still assigned at that point.
        /// </summary>
        private SqlDataReader _sqlDataReader;
        private OracleDataReader _oracleDataReader;

        /// <summary>
        /// Starts as an empty DataSet, so the uncached getter returns an empty set rather than null
        /// until something else is assigned; in either cache mode this field is never read or
        /// written.
        /// </summary>
        private DataSet _dataSet = new DataSet();
        private DataTable _dataTable;
        private DataRow _dataRow;

        private SqlDataAdapter _sqlDataAdapter;
        private OracleDataAdapter _oracleDataAdapter;

        /// <summary>
        /// Backing field for IFileContainer.FileContent when no cache is selected; it starts as an
        /// empty string, while the cached getters return null for a missing entry.
        /// </summary>
        private string _fileContent = String.Empty;

        /// <summary>
        /// The constructors never set both flags to true, so the two cache modes exclude each
        /// other; the getters test the runtime flag first, and the setters skip the field whenever
        /// either flag is set.
        /// </summary>
        private bool _usehttpContextCache = false;
        private bool _usehttpRuntimeCache = false;
        /// <summary>
        /// Prefix of every cache key; two instances with the same name and mode resolve to the same
        /// entry, so they share one DataSet and one file text.
        /// </summary>
        private string _cacheName = String.Empty;

        public ContainerDefine()
        {
            _usehttpContextCache = false;
            _usehttpRuntimeCache = false;
        }

        /// <summary>
        /// Any cache type other than HttpRuntimeCache or HttpContextCache falls back to plain
        /// fields, and then cacheName is stored but no accessor reads it. Example: HttpRuntimeCache
        /// with cacheName "Orders" keeps the DataSet in HttpRuntime.Cache["OrdersDS_RT"] and the
        /// file text under "OrdersFC_RT".
        /// </summary>
        public ContainerDefine(TalroRio.HttpContent.HCDataTypeEnum.CacheType useCacheType, string cacheName)
        {
            switch(useCacheType)
            {
                case TalroRio.HttpContent.HCDataTypeEnum.CacheType.HttpRuntimeCache :
                    _usehttpContextCache = false;
                    _usehttpRuntimeCache = true;
                    break;
                case TalroRio.HttpContent.HCDataTypeEnum.CacheType.HttpContextCache :
                    _usehttpContextCache = true;
                    _usehttpRuntimeCache = false;
                    break;
                default :
                    _usehttpRuntimeCache = false;
                    _usehttpContextCache = false;
                    break;
            }

            _cacheName = cacheName;
        }

    #region 以下为所有数据访问层容器方法，使用了缓存(HttpContext.Cache,HttpRuntime.Cache)的方式，方便使用者
    #region 设置Sql数据库DataReader
        public SqlDataReader SqlDataReader
        {
            get
            {
                return _sqlDataReader;
            }

            set
            {
                _sqlDataReader = value;
            }
        }
    #endregion

    #region 设置Oracle数据库DataReader
        public OracleDataReader OracleDataReader
        {
            get
            {
                return _oracleDataReader;
            }

            set
            {
                _oracleDataReader = value;
            }
        }
    #endregion

    #region 设置数据库DataSet
        public DataSet DataSet
        {
            // In a cache mode the getter returns only what the cache holds under the key: null if
            // the entry was never set, was removed or was dropped by the cache. HttpContext mode
            // also needs HttpContext.Current to be non-null when called.
            get
            {
                if(_usehttpRuntimeCache)
                {
                    return (DataSet)System.Web.HttpRuntime.Cache[_cacheName+"DS_RT"];
                }
                else if (_usehttpContextCache)
                {
                    return (DataSet)System.Web.HttpContext.Current.Cache[_cacheName+"DS_C"];
                }
                else
                return _dataSet;
            }

            set
            {
                // Any earlier entry under the key is removed before Insert adds the new value; the
                // entry is given no expiry, but the cache may still drop it.
                if(_usehttpRuntimeCache)
                {
                    if(System.Web.HttpRuntime.Cache[_cacheName+"DS_RT"] != null)
                    {
                        System.Web.HttpRuntime.Cache.Remove(_cacheName+"DS_RT");
                    }
                    System.Web.HttpRuntime.Cache.Insert(_cacheName+"DS_RT", value);
                }
                if (_usehttpContextCache)
                {
                    if(System.Web.HttpContext.Current.Cache[_cacheName+"DS_C"] != null)
                    {
                        System.Web.HttpContext.Current.Cache.Remove(_cacheName+"DS_C");
                    }
                    System.Web.HttpContext.Current.Cache.Insert(_cacheName+"DS_C", value);
                }
                // The plain field is written only when no cache is selected, so in cache modes
                // _dataSet keeps its initial empty DataSet.
                if(!_usehttpContextCache && !_usehttpRuntimeCache)
                _dataSet = value;
            }
        }
    #endregion

    #region 设置数据库DataTable
        /// <summary>
        /// DataTable, DataRow and both adapters bypass the cache in every mode, so they are visible
        /// only through this instance.
        /// </summary>
        public DataTable DataTable
        {
            get
            {
                return _dataTable;
            }

            set
            {
                _dataTable = value;
            }
        }
    #endregion

    #region 设置数据库DataRow
        public DataRow DataRow
        {
            get
            {
                return _dataRow;
            }

            set
            {
                _dataRow = value;
            }
        }
    #endregion

    #region 设置Sql数据适配器
        public SqlDataAdapter SqlDataAdapter
        {
            get
            {
                return _sqlDataAdapter;
            }
            set
            {
                _sqlDataAdapter = value;
            }
        }
    #endregion

    #region 设置Oracle数据库数据适配器
        public OracleDataAdapter OracleDataAdapter
        {
            get
            {
                return _oracleDataAdapter;
            }

            set
            {
                _oracleDataAdapter = value;
            }
        }
    #endregion
    #endregion

        //实现接口IDisposable，安全释放资源

    #region 释放对象资源(2个DataReader,1个DataSet,1个DataTable)、2个数据适配器
        public void Dispose()
        {
            //先取得缓存中的DataSet，再移除缓存
            DataSet dataSet = (_usehttpContextCache && System.Web.HttpContext.Current == null) ? null : this.DataSet;
            // The DataSet was read above, before these removals, because once the entry is gone
            // the cached getter returns null and the set could not be reached to dispose it. In
            // HttpContext mode with no current context it is skipped, since the getter reads
            // HttpContext.Current. Both DataSet entries are removed whatever the mode, so
            // disposing one instance also clears an entry any other instance with the same cache
            // name reads.
            if (System.Web.HttpRuntime.Cache[_cacheName+"DS_RT"] != null)
                System.Web.HttpRuntime.Cache.Remove(_cacheName+"DS_RT");
            if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Cache[_cacheName+"DS_C"] != null)
                System.Web.HttpContext.Current.Cache.Remove(_cacheName+"DS_C");

            if (this.OracleDataAdapter != null)
                this.OracleDataAdapter.Dispose();
            if (this.SqlDataAdapter != null)
                this.SqlDataAdapter.Dispose();

            if (this.DataTable != null)
                this.DataTable.Dispose();
            // Disposing an open reader also closes it; a reader opened with
            // CommandBehavior.CloseConnection then closes its connection too.
            if (this.SqlDataReader != null)
                this.SqlDataReader.Dispose();
            if (dataSet != null)
                dataSet.Dispose();

            if (this.OracleDataReader != null)
                this.OracleDataReader.Dispose();
        }
    #endregion

    #region 以下为文件操作容器
        /// <summary>
        /// Explicit interface implementation, so the file text is reachable only through an
        /// IFileContainer reference. It mirrors the DataSet property with the key suffixes FC_RT
        /// and FC_C and follows the same rules on missing entries and on needing a current
        /// HttpContext.
        /// </summary>
        string IFileContainer.FileContent
        {
            get
            {
                if (_usehttpRuntimeCache)
                {
                    return (String)System.Web.HttpRuntime.Cache[_cacheName + "FC_RT"];
                }
                else if (_usehttpContextCache)
                {
                    return (String)System.Web.HttpContext.Current.Cache[_cacheName + "FC_C"];
                }
                else
                    return _fileContent;
            }

            set
            {
                if (_usehttpRuntimeCache)
                {
                    if (System.Web.HttpRuntime.Cache[_cacheName + "FC_RT"] != null)
                    {
                        System.Web.HttpRuntime.Cache.Remove(_cacheName + "FC_RT");
                    }
                    System.Web.HttpRuntime.Cache.Insert(_cacheName + "FC_RT", value);
                }
                if (_usehttpContextCache)
                {
                    if (System.Web.HttpContext.Current.Cache[_cacheName + "FC_C"] != null)
                    {
                        System.Web.HttpContext.Current.Cache.Remove(_cacheName + "FC_C");
                    }
                    System.Web.HttpContext.Current.Cache.Insert(_cacheName + "FC_C", value);
                }
                if (!_usehttpContextCache && !_usehttpRuntimeCache)
                    _fileContent = value;
            }
        }
    #endregion
    }
}
