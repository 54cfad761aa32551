/*
 * Extends IDataContainer with settable SqlClient reader and adapter properties, next to the
 * inherited data slots.
 */
using System.Data.SqlClient;

namespace TalroRio.Data.ContainerDefiner
{
    public interface ISqlContainer : IDataContainer
    {
        SqlDataReader SqlDataReader { get; set; }
        SqlDataAdapter SqlDataAdapter { get; set; }
    }
}
