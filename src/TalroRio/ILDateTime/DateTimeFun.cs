/*
 * Formats the current local time as a sortable 24-hour timestamp.
 */
namespace TalroRio.ILDateTime
{
    using System;

    public class DateTimeFun
    {
        public static string GetFullDateTime()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
