/*
 * Declares settable DataSet, DataTable and DataRow properties that an implementing wrapper exposes
 * together.
 */
using System.Data;

namespace TalroRio.Data.ContainerDefiner
{
    /// <summary>
    /// 定义IDataContainer接口，为数据的再封装定做准备
    /// 一个实体数据服务于的表示层封装器
    /// </summary>
    public interface IDataContainer
    {
        DataSet DataSet { get; set; }

        DataTable DataTable { get; set; }

        DataRow DataRow { get; set; }
    }
}
