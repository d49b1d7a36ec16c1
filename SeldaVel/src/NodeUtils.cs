using System.Collections.Specialized;
using System.Xml;

namespace SeldaVel
{
    /// <summary>
    /// 读取配置节点属性的工具类
    /// </summary>
    public class NodeUtils
    {
        public static NameValueCollection ParseAttributes(XmlNode node)
        {
            NameValueCollection attributes = new NameValueCollection();
            foreach (XmlAttribute attribute in node.Attributes)
            {
                attributes.Add(attribute.Name, attribute.Value);
            }
            return attributes;
        }

        /// <summary>
        /// An absent attribute gives def; a present one must read true or false.
        /// </summary>
        public static bool GetBooleanAttribute(NameValueCollection attributes, string name, bool def)
        {
            string value = attributes[name];
            return value == null ? def : bool.Parse(value);
        }
    }
}
