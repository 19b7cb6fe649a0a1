// Stand-in for SharpSerializer (Polenter.Serialization): writes an object graph to a stream in an XML or a
// binary format and reads it back, recreating the types from the type names it writes.
using System.IO;

namespace Polenter.Serialization
{
    public class SharpSerializer
    {
        private readonly bool binarySerialization;

        public SharpSerializer(bool binarySerialization)
        {
            this.binarySerialization = binarySerialization;
        }

        public void Serialize(object data, Stream stream)
        {
            Node root = ObjectTree.ToNode("Root", typeof(object), data);
            if (binarySerialization)
            {
                BinaryFormat.Write(root, stream);
            }
            else
            {
                XmlFormat.Write(root, stream);
            }
        }

        public object Deserialize(Stream stream)
        {
            Node root = binarySerialization ? BinaryFormat.Read(stream) : XmlFormat.Read(stream);
            return ObjectTree.FromNode(root, typeof(object));
        }
    }
}
