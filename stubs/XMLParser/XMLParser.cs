// Stand-in for the XML node library that the map code calls: XMLNode with path look-ups such as
// GetNodeList("map>0>properties>0>property") and GetValue("@name"). Parsing is handed on to System.Xml.
using System.Collections.Generic;
using System.Xml;

public class XMLParser
{
    public XMLNode Parse(string content)
    {
        XmlDocument document = new XmlDocument();
        document.LoadXml(content);
        return new XMLNode(document);
    }
}

public class XMLNodeList : List<XMLNode>
{
}

/// <summary>
/// A path alternates child names and indexes ("map>0>tileset"); a last part of "@name" reads an
/// attribute.
/// </summary>
public class XMLNode
{
    private readonly XmlNode m_node;

    public XMLNode(XmlNode node)
    {
        m_node = node;
    }

    public XMLNodeList GetNodeList(string path)
    {
        string[] parts = path.Split('>');
        XMLNode node = Walk(parts, parts.Length - 1);
        XMLNodeList list = new XMLNodeList();
        if (node != null)
        {
            foreach (XmlNode child in node.m_node.ChildNodes)
            {
                if (child.Name == parts[parts.Length - 1])
                {
                    list.Add(new XMLNode(child));
                }
            }
        }
        return list;
    }

    public string GetValue(string path)
    {
        string[] parts = path.Split('>');
        XMLNode node = Walk(parts, parts.Length - 1);
        string last = parts[parts.Length - 1];
        if (node == null)
        {
            return null;
        }
        XmlAttribute attribute = node.m_node.Attributes == null ? null : node.m_node.Attributes[last.Substring(1)];
        return attribute == null ? null : attribute.Value;
    }

    private XMLNode Walk(string[] parts, int count)
    {
        XMLNode node = this;
        for (int i = 0; i + 1 < count; i += 2)
        {
            XMLNodeList list = node.GetNodeList(parts[i]);
            int index = int.Parse(parts[i + 1]);
            if (index >= list.Count)
            {
                return null;
            }
            node = list[index];
        }
        return node;
    }
}
