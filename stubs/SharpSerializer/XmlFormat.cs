// Stand-in for SharpSerializer (Polenter.Serialization): the XML format. One element per node, named after
// the property ("Item" for array and list items, "Entry" with "Key" and "Value" for dictionaries); a
// "type" attribute where the value's type differs from the declared one, null="true" for null, simple
// values as the element's text. Example:
//   <Root type="BuildVersionInfo.BuildInfoDefinition, Game"><BuildCount>12</BuildCount>...</Root>
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Polenter.Serialization
{
    internal static class XmlFormat
    {
        public static void Write(Node root, Stream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                new XDocument(ToElement(root)).Save(writer);
            }
        }

        public static Node Read(Stream stream)
        {
            return FromElement(XDocument.Load(stream, LoadOptions.PreserveWhitespace).Root);
        }

        private static XElement ToElement(Node node)
        {
            XElement element = new XElement(node.Name);
            if (node.Type != null)
            {
                element.SetAttributeValue("type", node.Type);
            }
            if (node.IsNull)
            {
                element.SetAttributeValue("null", "true");
            }
            if (node.Text != null)
            {
                element.Value = node.Text;
            }
            foreach (Node child in node.Children)
            {
                element.Add(ToElement(child));
            }
            return element;
        }

        private static Node FromElement(XElement element)
        {
            Node node = new Node
            {
                Name = element.Name.LocalName,
                Type = (string)element.Attribute("type"),
                IsNull = (string)element.Attribute("null") == "true",
            };
            if (element.HasElements)
            {
                node.Children = element.Elements().Select(FromElement).ToList();
            }
            else
            {
                node.Text = element.Value;
            }
            return node;
        }
    }
}
