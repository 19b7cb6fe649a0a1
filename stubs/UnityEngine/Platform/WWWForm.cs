// Stand-in for UnityEngine.WWWForm: form fields and files encoded as the body of a POST.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>URL-encoded while it holds only text fields; multipart/form-data once it holds a file.</summary>
    public class WWWForm
    {
        sealed class Field
        {
            public string Name;
            public byte[] Content;
            public string FileName;
            public string MimeType;
        }

        readonly List<Field> fields = new List<Field>();
        readonly string boundary = "----StandInFormBoundary" + Guid.NewGuid().ToString("N");
        bool hasFiles;

        public void AddField(string fieldName, string value)
        {
            fields.Add(new Field { Name = fieldName, Content = Encoding.UTF8.GetBytes(value ?? "") });
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            hasFiles = true;
            fields.Add(new Field
            {
                Name = fieldName,
                Content = contents ?? new byte[0],
                FileName = string.IsNullOrEmpty(fileName) ? "file.dat" : fileName,
                MimeType = string.IsNullOrEmpty(mimeType) ? "application/octet-stream" : mimeType
            });
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                result["Content-Type"] = hasFiles ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
                return result;
            }
        }

        public byte[] data
        {
            get
            {
                MemoryStream body = new MemoryStream();
                if (!hasFiles)
                {
                    for (int i = 0; i < fields.Count; i++)
                    {
                        if (i > 0) Write(body, "&");
                        Write(body, Uri.EscapeDataString(fields[i].Name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(fields[i].Content)));
                    }
                    return body.ToArray();
                }
                foreach (Field f in fields)
                {
                    Write(body, "--" + boundary + "\r\n");
                    if (f.FileName == null)
                    {
                        Write(body, "Content-Disposition: form-data; name=\"" + f.Name + "\"\r\n");
                        Write(body, "Content-Type: text/plain; charset=\"utf-8\"\r\n\r\n");
                    }
                    else
                    {
                        Write(body, "Content-Disposition: form-data; name=\"" + f.Name + "\"; filename=\"" + f.FileName + "\"\r\n");
                        Write(body, "Content-Type: " + f.MimeType + "\r\n\r\n");
                    }
                    body.Write(f.Content, 0, f.Content.Length);
                    Write(body, "\r\n");
                }
                Write(body, "--" + boundary + "--\r\n");
                return body.ToArray();
            }
        }

        static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
