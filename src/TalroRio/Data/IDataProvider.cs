namespace TalroRio.Data
{
    /// <summary>
    /// 数据提供者的基础接口
    /// </summary>
    public interface IDataProvider
    {
    }
}
