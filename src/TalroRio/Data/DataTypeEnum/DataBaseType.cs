/*
 * Names two database kinds that a caller can choose between: SQL Server and Oracle.
 */
namespace TalroRio.Data.DataTypeEnum
{
    public enum DataBaseType
    {
        SqlServer,
        Oracle
    }
}
