/*
 * Names two configuration file kinds: web configuration and application configuration.
 */
namespace TalroRio.Data.DataTypeEnum
{
    public enum ConfigFileType
    {
        WebConfig,
        AppConfig
    }
}
