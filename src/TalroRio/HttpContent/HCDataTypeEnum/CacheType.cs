namespace TalroRio.HttpContent.HCDataTypeEnum
{
    /// <summary>
    /// 容器使用的缓存类型
    /// </summary>
    public enum CacheType
    {
        /// <summary>
        /// 应用程序缓存(HttpRuntime.Cache)
        /// </summary>
        HttpRuntimeCache,

        /// <summary>
        /// 当前请求的缓存(HttpContext.Cache)
        /// </summary>
        HttpContextCache
    }
}
