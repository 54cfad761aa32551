/*
 * Reads, creates and appends UTF-8 text files, defaulting to the configured path from
 * FileProvider.GetFilePath. Appending always goes through CreateFile first, so a missing file is
 * created before it is written to.
 */
using System.IO;
using System.Text;
using System.Web;

namespace TalroRio.Data.DataProvider
{
    public class TextProvider : FileProvider
    {
        /// <summary>
        /// 讀取指定text檔內容，無檔存在則傳回，字串會自動給予空值
        /// </summary>
        /// <returns></returns>
        public static string GetContent()
        {
            return GetContent(GetFilePath());
        }
        /// <summary>
        /// A missing file gives string.Empty, so callers cannot tell it apart from an empty file.
        /// </summary>
        public static string GetContent(string Fileinfo)
        {
            if (IsFileExit(Fileinfo))
            {
                StreamReader sr = new StreamReader(Fileinfo, Encoding.UTF8);
                try
                {
                    string logs = sr.ReadToEnd();
                    sr.Close();
                    return logs;
                }
                finally
                {
                    // Runs even if ReadToEnd throws, so the file handle is released.
                    if (null != sr)
                        sr.Dispose();
                }
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// 建立指定text檔
        /// </summary>
        /// <param name="FileInfo"></param>
        /// <returns></returns>
        public static bool CreateFile(string FileInfo)
        {
            // Returns true whether it creates the file or finds it already there. A failure
            // surfaces only as an exception.
            if (!IsFileExit(FileInfo))
            {
                FileStream fs = new FileStream(FileInfo, FileMode.OpenOrCreate);
                StreamWriter sw = new StreamWriter(fs);
                // A new file starts with one line terminator, so it is never zero bytes.
                sw.WriteLine(string.Empty);
                sw.Close();
                sw.Dispose();
                return true;
            }
            else
                return true;
        }
        /// <summary>
        /// 將str內容寫入至config指定的檔案內，檔案如不存在則進行建立檔案
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool AppendFile(string str)
        {
            return AppendFile(str, GetFilePath());
        }
        /// <summary>
        /// 將str內容寫入至指定的檔案內，檔案如不存在則進行建立檔案
        /// </summary>
        /// <param name="FileInfo"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool AppendFile(string str, string FileInfo)
        {
            // This check passes whenever CreateFile returns, because CreateFile only returns true.
            if (CreateFile(FileInfo))
            {
                FileStream fs = new FileStream(FileInfo, FileMode.Append);
                StreamWriter sw = new StreamWriter(fs);
                // Each entry is preceded by an extra CRLF, so entries are separated by a blank
                // line. For example, "a" writes "\r\na\r\n".
                sw.WriteLine("\r\n" + str);
                sw.Close();
                sw.Dispose();
                return true;
            }
            else
                return false;
        }
    }
}
