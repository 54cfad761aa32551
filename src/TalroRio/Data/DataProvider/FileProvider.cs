/*
 * Checks whether files exist and resolves the default text-file path that TextProvider and
 * XMLProvider inherit, reading it from appSettings and otherwise mapping a fixed path under the
 * web application root.
 */
using System.IO;
using System.Web;

namespace TalroRio.Data.DataProvider
{
    /// <summary>
    /// 檔案提供者
    /// (TextProvider、XMLProvider的父類別)
    /// </summary>
    public class FileProvider
    {
        /// <summary>
        /// 判斷設定檔是否存在。此類別為依據Configuration內設定的Text檔位置判斷
        /// </summary>
        /// <returns>是否存在</returns>
        public static bool IsFileExit()
        {
            // Uses the same path that TextProvider.GetContent() and AppendFile(str) read and
            // write.
            return IsFileExit(GetFilePath());
        }
        /// <summary>
        /// 判斷指定設定檔是否存在
        /// </summary>
        /// <param name="FileInfo"></param>
        /// <returns>是否存在</returns>
        public static bool IsFileExit(string FileInfo)
        {
            return File.Exists(FileInfo);
        }
        /// <summary>
        /// 取得檔案位置。如在config內有設定檔案位置之值，則以此位置為主，
        /// 如未設位置，則以預設值取代。
        /// </summary>
        /// <returns>檔案位置</returns>
        internal static string GetFilePath()
        {
            string txtpath = SuitConfigProvider.GetItem("TalroRio.Data.Configuration.TextProviderFileInfo") != null ? SuitConfigProvider.GetItem("TalroRio.Data.Configuration.TextProviderFileInfo") : string.Empty;
            // An empty or missing setting falls back to Server.MapPath, which needs an active
            // HttpContext.
            return txtpath != null && txtpath != string.Empty ? txtpath : HttpContext.Current.Server.MapPath("\\TalroRio_Data_Configuration_TextProvider\\ILFLog.txt");
        }
    }
}
