/*
 * Maps between XML files and lists of flat Hashtables. GetContent turns each element child of the
 * node selected by SingleNode into a Hashtable of its child names and inner texts. AppendFile does
 * the reverse, creating the file with an empty root via CreateFile when needed. SingleNode is used
 * as an XPath when reading and as the root element name when creating a file, so a plain name
 * keeps the two consistent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace TalroRio.Data.DataProvider
{
    public class XMLProvider : FileProvider
    {
        /// <summary>
        /// 讀取指定xml檔內容，並將內容轉成List物件，無檔存在則傳回null
        /// </summary>
        /// <param name="FileInfo"></param>
        /// <param name="SingleNode"></param>
        /// <returns></returns>
        public static List<Hashtable> GetContent(string FileInfo, string SingleNode)
        {
            // A missing file returns null. An existing node with no element children returns an
            // empty list.
            if (IsFileExit(FileInfo))
            {
                XmlDocument doc = new XmlDocument();//XML物件
                doc.XmlResolver = null;
                doc.Load(FileInfo);//讀檔
                // SingleNode must match a node, since SelectSingleNode returns null otherwise and
                // ChildNodes would then be read from null.
                XmlNodeList nodelist = doc.SelectSingleNode(SingleNode).ChildNodes;
                Hashtable ht;
                List<Hashtable> Lxml = new List<Hashtable>();
                foreach (XmlNode xn in nodelist)
                {
                    if (xn.NodeType != XmlNodeType.Element)
                        continue;//略過註解及文字節點
                    ht = new Hashtable();
                    XmlElement xe = (XmlElement)xn;
                    XmlNodeList xnl = xe.ChildNodes;
                    // For example, <row><id>1</id><name>a</name></row> becomes {id:"1", name:"a"}.
                    // Two children with the same name make Hashtable.Add throw.
                    foreach (XmlNode _xn in xnl)
                    {
                        ht.Add(_xn.Name, _xn.InnerText);
                    }
                    Lxml.Add(ht);
                }
                return Lxml;
            }
            else
                return null;
        }
        /// <summary>
        /// 將Lht物件的值匯入至指定xml檔
        /// </summary>
        /// <param name="SingleNode"></param>
        /// <param name="Element"></param>
        /// <param name="Lht"></param>
        /// <param name="FileInfo"></param>
        /// <returns></returns>
        public static bool AppendFile(string SingleNode, string Element, List<Hashtable> Lht, string FileInfo)
        {
            // CreateFile only returns true, so the else branch is reached only if it throws.
            if (CreateFile(SingleNode, FileInfo))
            {
                XmlDocument doc = new XmlDocument();//XML物件
                doc.XmlResolver = null;
                doc.Load(FileInfo);//讀檔
                // In a newly created file this selects the empty root, and appended elements go
                // directly under it.
                XmlNode xmlnode = doc.SelectSingleNode(SingleNode);
                XmlElement xmlelem;
                XmlElement subxmlelem;
                foreach (Hashtable ht in Lht)
                {
                    xmlelem = doc.CreateElement(Element);
                    // Hashtable enumeration order is not insertion order, so child elements may be
                    // written in any order. Keys must be valid XML names, and values must be
                    // non-null.
                    foreach (DictionaryEntry de in ht)
                    {
                        subxmlelem = doc.CreateElement(de.Key.ToString());
                        subxmlelem.InnerText = de.Value.ToString();
                        xmlelem.AppendChild(subxmlelem);
                    }
                    xmlnode.AppendChild(xmlelem);
                }
                // Save rewrites the whole file with the appended elements.
                doc.Save(FileInfo);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 建立xml檔
        /// </summary>
        /// <param name="SingleNode"></param>
        /// <param name="FileInfo"></param>
        /// <returns></returns>
        public static bool CreateFile(string SingleNode, string FileInfo)
        {
            if (!IsFileExit(FileInfo))
            {
                XmlDocument doc = new XmlDocument();
                // For example, SingleNode "Logs" produces <Logs></Logs>, which the XPath "Logs"
                // then selects as the document element.
                doc.LoadXml("<?xml version='1.0' encoding='utf-8'?><" + SingleNode + "></" + SingleNode + ">");
                doc.Save(FileInfo);
                return true;
            }
            else
                return true;
        }
    }
}
