/*
 * Reads appSettings items and custom sections, builds database connection strings and edits
 * appSettings entries directly in the configuration file on disk. A connection string comes either
 * from an appSettings value, decrypted when it does not look like plain text, or is assembled from
 * the DataBaseConnection section. The edit methods parse the configuration file as XML and write
 * the whole file back. loadConfigDoc picks the file from ConfigType and stores its path in the
 * shared static docName, so each edit must load before it calls saveConfigDoc with docName.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Reflection;
using System.Xml;
using TalroRio.Data.DataTypeEnum;
using TalroRio.Security.Cryptography;

namespace TalroRio.Data.DataProvider
{
    /// <summary>
    /// 收集工具組使用範圍類別
    ///</summary>
    public class SuitConfigProvider : FileProvider
    {
        #region 變數宣告
         
        /// <summary>
        /// Holds the path of the configuration file that loadConfigDoc last resolved. Every load
        /// overwrites it, and every save writes to it.
        /// </summary>
        public static string docName = string.Empty;

        /// <summary>
        /// The WebConfig default resolves to ~/web.config through HttpContext. Any other value
        /// makes loadConfigDoc use the entry assembly's .exe.config.
        /// </summary>
        private static ConfigFileType _configType = ConfigFileType.WebConfig;

        public static ConfigFileType ConfigType
        {
            set
            {
                _configType = value;
            }
            get
            {
                return _configType;
            }
        }
        #endregion

        #region 取appSettings值
        /// <summary>
        /// 讀取自定義configuration appsetting中的Item
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetItem(string key)
        {
            // A missing key gives string.Empty rather than null, so callers test for an empty
            // string.
            return ConfigurationSettings.AppSettings[key] != null ? ConfigurationSettings.AppSettings[key] : string.Empty;
        }
        /// <summary>
        /// 讀取自訂區段configuraion的值
        /// </summary>
        /// <param name="SectionKey">配置檔的節點key</param>
        /// <returns></returns>
        public static Hashtable GetSection(string SectionKey)
        {
            // Returns null when the section is absent. The cast fails if the section handler
            // returns anything other than a Hashtable.
            return (Hashtable)ConfigurationManager.GetSection(SectionKey);
        }
        /// <summary>
        /// Uses the appSettings value under key when it is non-empty, decrypting it if needed.
        /// Otherwise it builds the string from the DataBaseConnection section.
        /// </summary>
        protected internal static string GetConnectionString(string key)
        {
            string connString = string.Empty;

            string value = GetItem(key);

            if (value == null || value == string.Empty)
            {
                Hashtable ht = GetSection("TalroRio.Data.Configuration/DataBaseConnection");
                // DBType must equal the full enum-path text. Any other value skips both branches,
                // so the result is only OtherPlus. Every key read here, including OtherPlus, must
                // be present, or ToString is called on null.
                switch (ht["DBType"].ToString())
                {
                    case "TalroRio.Data.DataTypeEnum.DataBaseType.SqlServer":
                        // Example: Server=db1, UserID=u, PwdType=None, Pwd=p, DataBase=d and an
                        // empty OtherPlus give "Server=db1;User ID=u;Pwd=p;DataBase=d;".
                        connString += "Server=" + ht["Server"].ToString() + ";";
                        connString = connString + "User ID=" + ht["UserID"].ToString() + ";";
                        // An empty PwdType, "None" and any unrecognised value all use Pwd as
                        // stored. Only the two ISCTypeEnum values decrypt it with the TokenKey
                        // appSettings item.
                        switch (ht["PwdType"].ToString())
                        {
                            case ""://沒有設值
                                connString = connString + "Pwd=" + ht["Pwd"].ToString() + ";";
                                break;
                            case "None"://純字串
                                connString = connString + "Pwd=" + ht["Pwd"].ToString() + ";";
                                break;
                            case "ISCTypeEnum.PwdType.StrengthDecrypting"://雙組金鑰轉碼
                                connString = connString + "Pwd=" + Cryptography.StrengthDecrypting(ht["Pwd"].ToString(), GetItem("TalroRio.Security.Configuration.TokenKey")) + ";";
                                break;
                            case "ISCTypeEnum.PwdType.Decrypting"://單組金鑰轉碼
                                connString = connString + "Pwd=" + Cryptography.Decrypting(ht["Pwd"].ToString(), GetItem("TalroRio.Security.Configuration.TokenKey")) + ";";
                                break;
                            default://其他值
                                connString = connString + "Pwd=" + ht["Pwd"].ToString() + ";";
                                break;
                        }
                        connString = connString + "DataBase=" + ht["DataBase"].ToString() + ";";
                        break;
                    case "TalroRio.Data.DataTypeEnum.DataBaseType.Oracle":
                        // The Oracle branch uses "Data Source" and "Password" keywords and adds no
                        // DataBase part.
                        connString += "Data Source=" + ht["Server"].ToString() + ";";
                        connString = connString + "User ID=" + ht["UserID"].ToString() + ";";
                        switch (ht["PwdType"].ToString())
                        {
                            case ""://沒有設值
                                connString = connString + "Password=" + ht["Pwd"].ToString() + ";";
                                break;
                            case "None"://純字串
                                connString = connString + "Password=" + ht["Pwd"].ToString() + ";";
                                break;
                            case "ISCTypeEnum.PwdType.StrengthDecrypting"://雙組金鑰轉碼
                                connString = connString + "Password=" + Cryptography.StrengthDecrypting(ht["Pwd"].ToString(), GetItem("TalroRio.Security.Configuration.TokenKey")) + ";";
                                break;
                            case "ISCTypeEnum.PwdType.Decrypting"://單組金鑰轉碼
                                connString = connString + "Password=" + Cryptography.Decrypting(ht["Pwd"].ToString(), GetItem("TalroRio.Security.Configuration.TokenKey")) + ";";
                                break;
                            default://其他值
                                connString = connString + "Password=" + ht["Pwd"].ToString() + ";";
                                break;
                        }
                        break;
                }
                // Appended raw after the last ";", so it carries any extra options in the
                // connection-string syntax.
                connString += ht["OtherPlus"].ToString();
            }
            else
            {
                connString = value;
                if (connString != null && connString != string.Empty)
                {
                    // A value containing neither "DataBase" nor "Data Source" (ignoring case) is
                    // treated as encrypted. For example, "Server=a;Database=b" is used as is, but
                    // an opaque token is decrypted with the TokenKey.
                    if (connString.IndexOf("DataBase", StringComparison.OrdinalIgnoreCase) < 0 && connString.IndexOf("Data Source", StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        connString = Cryptography.StrengthDecrypting(connString, GetItem("TalroRio.Security.Configuration.TokenKey"));
                    }
                }
            }
            return connString;
        }
        #endregion

        #region 修改、新增、刪除appSettings集合中值
        /// <summary>
        /// 依照Key選擇Config Setting中相對應之value
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool ModifyItem(string key, string value)
        {
            // Only updates a key that already exists. An absent key returns false and the file is
            // not written.
            XmlDocument doc = new XmlDocument();//XML物件
            loadConfigDoc(doc);//找Config文件路徑
            XmlNode node = doc.SelectSingleNode("//appSettings"); //找Appsettings Node
            if (node == null)
                throw new InvalidOperationException("appSettings section not found");
            // The leading "//" makes the search document-wide, so it matches an add element with
            // this key anywhere in the file.
            XmlElement elem = (XmlElement)node.SelectSingleNode("//add[@key='" + key + "']");//找尋此字串底下子集合值
            if (elem != null)
            {
                elem.SetAttribute("value", value);
                // docName was set by the loadConfigDoc call above, so the same file is
                // overwritten.
                saveConfigDoc(doc, docName);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Adds the key only when it is absent. An existing key returns false and leaves the file
        /// untouched.
        /// </summary>
        public static bool AppendItem(string key, string value)
        {
            XmlDocument doc = new XmlDocument();//XML物件
            loadConfigDoc(doc);//找Config文件路徑
            XmlNode node = doc.SelectSingleNode("//appSettings"); //找Appsettings Node
            if (node == null)
                throw new InvalidOperationException("appSettings section not found");
            XmlElement elem = (XmlElement)node.SelectSingleNode("//add[@key='" + key + "']");//找尋此字串底下子集合值
            if (elem == null)
            {
                XmlElement newElem = doc.CreateElement("add");
                newElem.SetAttribute("key", key);
                newElem.SetAttribute("value", value);
                // The new entry goes under the first appSettings node found.
                node.AppendChild(newElem);
                saveConfigDoc(doc, docName);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 刪除指定key
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        public static bool RemoveElement(string Key)
        {
            // Returns false without writing when the key is not found.
            XmlDocument doc = new XmlDocument();//XML物件
            loadConfigDoc(doc);//找Config文件路徑
            XmlNode node = doc.SelectSingleNode("//appSettings"); //找Appsettings Node
            if (node == null)
                throw new InvalidOperationException("appSettings section not found");

            XmlNode elem = node.SelectSingleNode("//add[@key='" + Key + "']");
            if (elem == null)
                return false;
            node.RemoveChild(elem);

            saveConfigDoc(doc, docName);
            return true;
        }
        #endregion

        #region private func
        /// <summary>
        /// 將xml物件進行寫檔
        /// </summary>
        /// <param name="cfgDoc"></param>
        /// <param name="cfgDocPath"></param>
        static void saveConfigDoc(XmlDocument cfgDoc, string cfgDocPath)
        {
            // A null encoding makes XmlTextWriter write UTF-8. Indented formatting reformats the
            // whole file on every save.
            XmlTextWriter cfgDocOut = new XmlTextWriter(cfgDocPath, null);
            cfgDocOut.Formatting = Formatting.Indented;
            cfgDoc.WriteTo(cfgDocOut);
            cfgDocOut.Flush();
            cfgDocOut.Close();
        }
        private static XmlDocument loadConfigDoc(XmlDocument cfgDoc)
        {
            if (_configType == ConfigFileType.WebConfig)
            {
                docName = System.Web.HttpContext.Current.Server.MapPath("~/web.config");
            }
            else
            {
                // Example: BaseDirectory C:\app\ and entry assembly "Tool" give
                // C:\app\Tool.exe.config.
                docName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Assembly.GetEntryAssembly().GetName().Name);
                docName += ".exe.config";
            }
            // With no resolver, Load does not fetch external DTDs or entities referenced by the
            // file.
            cfgDoc.XmlResolver = null;
            cfgDoc.Load(docName);
            return cfgDoc;
        }
        #endregion 
    }
}
