// Stand-in for SharpSerializer (Polenter.Serialization): the binary format. Each node is written as its
// name, a flags byte (null, has type, has text), the type name and text where present, then the count of
// its children and the children.
using System.IO;
using System.Text;

namespace Polenter.Serialization
{
    internal static class BinaryFormat
    {
        private const byte NullFlag = 1;
        private const byte TypeFlag = 2;
        private const byte TextFlag = 4;

        public static void Write(Node root, Stream stream)
        {
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                WriteNode(writer, root);
            }
        }

        public static Node Read(Stream stream)
        {
            using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                return ReadNode(reader);
            }
        }

        private static void WriteNode(BinaryWriter writer, Node node)
        {
            // Each node's name and type name are written in full at the node, unlike
            // SharpSerializer's default size-optimized binary mode, which stores them once in
            // lists and refers to them by index.
            writer.Write(node.Name);
            writer.Write((byte)((node.IsNull ? NullFlag : 0) | (node.Type != null ? TypeFlag : 0) | (node.Text != null ? TextFlag : 0)));
            if (node.Type != null)
            {
                writer.Write(node.Type);
            }
            if (node.Text != null)
            {
                writer.Write(node.Text);
            }
            writer.Write(node.Children.Count);
            foreach (Node child in node.Children)
            {
                WriteNode(writer, child);
            }
        }

        private static Node ReadNode(BinaryReader reader)
        {
            Node node = new Node { Name = reader.ReadString() };
            byte flags = reader.ReadByte();
            node.IsNull = (flags & NullFlag) != 0;
            if ((flags & TypeFlag) != 0)
            {
                node.Type = reader.ReadString();
            }
            if ((flags & TextFlag) != 0)
            {
                node.Text = reader.ReadString();
            }
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                node.Children.Add(ReadNode(reader));
            }
            return node;
        }
    }
}
