/*
 * Extends IDataContainer with settable Oracle reader and adapter properties, alongside its
 * DataSet, DataTable and DataRow.
 */
using System.Data.OracleClient;

namespace TalroRio.Data.ContainerDefiner
{
    public interface IOracleContainer : IDataContainer
    {
        OracleDataReader OracleDataReader { get; set; }
        OracleDataAdapter OracleDataAdapter { get; set; }
    }
}
