/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace TalroRio.Task.TaskQueueProvider
{
    public class TaskQueueItem
    {
        public TaskQueueItem()
        {
        }
    }
}
