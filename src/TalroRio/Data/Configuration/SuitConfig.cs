/*
 * Reads a configuration section into a Hashtable that maps each child element's name to its inner
 * text, skipping comments and other non-element nodes.
 */
using System.Collections;
using System.Configuration;
using System.Xml;

namespace TalroRio.Data.Configuration
{
    public class SuitConfig : IConfigurationSectionHandler
    {
        #region IConfigurationSectionHandler 成员

        object IConfigurationSectionHandler.Create(object parent, object configContext, System.Xml.XmlNode section)
        {
            Hashtable dict = new Hashtable();
            foreach (XmlNode node in section.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    // Hashtable.Add throws on a repeated element name, so duplicate keys make the
                    // section fail to load.
                    dict.Add(node.Name, node.InnerText);
                }
            }
            return dict;
        }

        #endregion
    }
}
