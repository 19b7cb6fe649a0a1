// Stand-in for UnityEngine.TextAsset: a file's bytes and its text, as Resources.Load gives them.
using System;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] content;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            content = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            content = bytes ?? new byte[0];
        }

        /// <summary>The bytes read as UTF-8, without a byte order mark.</summary>
        public string text
        {
            get
            {
                int start = content.Length >= 3 && content[0] == 0xEF && content[1] == 0xBB && content[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(content, start, content.Length - start);
            }
        }

        public byte[] bytes { get { return (byte[])content.Clone(); } }

        public override string ToString() { return text; }
    }
}
