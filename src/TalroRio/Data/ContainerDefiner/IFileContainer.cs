/*
 * Declares one settable string property that holds file content.
 */
namespace TalroRio.Data.ContainerDefiner
{
    public interface IFileContainer
    {
        string FileContent { get; set; }
    }
}
