using System.Web;

namespace TalroRio.HttpContent.HttpContentProvider
{
    /// <summary>
    /// 以应用程序缓存(HttpRuntime.Cache)保存指定名称内容的提供者
    /// </summary>
    public class CacheProvider
    {
        /// <summary>
        /// Instances created with the same name share one application-wide HttpRuntime.Cache entry.
        /// </summary>
        private string _cacheName;

        /// <summary>
        /// 初始化指定名称的缓存提供者
        /// </summary>
        /// <param name="cacheName">缓存名称</param>
        public CacheProvider(string cacheName)
        {
            _cacheName = cacheName;
        }

        /// <summary>
        /// 判断缓存内容是否存在
        /// </summary>
        /// <returns>是否存在</returns>
        public bool IsExit()
        {
            // The cache may evict the entry at any time, so true here does not guarantee that a
            // later GetContent is non-null.
            return HttpRuntime.Cache[_cacheName] != null;
        }

        /// <summary>
        /// 读取缓存内容
        /// </summary>
        /// <returns>缓存内容</returns>
        public object GetContent()
        {
            return HttpRuntime.Cache[_cacheName];
        }

        /// <summary>
        /// 更新缓存内容
        /// </summary>
        /// <param name="content">新内容</param>
        public void UpdateContent(object content)
        {
            // Replaces any existing entry under the name, with no expiration set.
            HttpRuntime.Cache.Insert(_cacheName, content);
        }

        /// <summary>
        /// 移除缓存内容
        /// </summary>
        public void Remove()
        {
            HttpRuntime.Cache.Remove(_cacheName);
        }
    }
}
