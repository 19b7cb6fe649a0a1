// Stand-in for the game's servers (car-settings download, ghost and level upload): a small HTTP server on
// 127.0.0.1. GET serves the file at the request path under the folder; POST stores what a form posts
// under <folder>/uploads: each file part under its file name, a "fileName" field with its "data" field,
// or else all fields as name=value lines. Tests start it in-process with Server.Start(folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace GameServer
{
    public static class Server
    {
        private static HttpListener listener;
        private static string root;
        private static int postCount;

        /// <summary>Starts serving the folder on a free port (or the given one); returns the base address, e.g. "http://127.0.0.1:40123/".</summary>
        public static string Start(string folder, int port = 0)
        {
            Stop();
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            root = Path.GetFullPath(folder);
            Directory.CreateDirectory(root);
            string address = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            HttpListener current = listener;
            new Thread(() => Serve(current)) { IsBackground = true }.Start();
            return address;
        }

        public static void Stop()
        {
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
        }

        private static void Serve(HttpListener current)
        {
            while (current.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = current.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Reply(context, 500, e.Message);
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            string relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            string path = Path.GetFullPath(Path.Combine(root, relative));
            if (!path.StartsWith(root, StringComparison.Ordinal))
            {
                Reply(context, 403, "Forbidden");
            }
            else if (context.Request.HttpMethod == "POST")
            {
                Reply(context, 200, "Saved " + Store(context.Request));
            }
            else if (File.Exists(path))
            {
                Reply(context, 200, File.ReadAllBytes(path));
            }
            else
            {
                Reply(context, 404, "Not Found");
            }
        }

        private static string Store(HttpListenerRequest request)
        {
            byte[] body;
            using (MemoryStream memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }
            Dictionary<string, string> fields = new Dictionary<string, string>();
            List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();
            string contentType = request.ContentType ?? string.Empty;
            if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            {
                ReadMultipart(body, contentType.Split(new[] { "boundary=" }, StringSplitOptions.None).Last().Trim('"'), fields, files);
            }
            else
            {
                var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
                foreach (string key in form.AllKeys.Where(k => k != null)) fields[key] = form[key];
            }
            if (files.Count == 0)
            {
                if (fields.ContainsKey("fileName") && fields.ContainsKey("data"))
                {
                    files.Add(new KeyValuePair<string, byte[]>(fields["fileName"], Encoding.UTF8.GetBytes(fields["data"])));
                }
                else
                {
                    string lines = string.Join("\n", fields.Select(f => f.Key + "=" + f.Value));
                    files.Add(new KeyValuePair<string, byte[]>("post-" + Interlocked.Increment(ref postCount) + ".txt", Encoding.UTF8.GetBytes(lines)));
                }
            }
            string uploads = Path.Combine(root, "uploads");
            Directory.CreateDirectory(uploads);
            foreach (KeyValuePair<string, byte[]> file in files)
            {
                File.WriteAllBytes(Path.Combine(uploads, SafeName(file.Key)), file.Value);
            }
            return string.Join(", ", files.Select(f => SafeName(f.Key)));
        }

        private static string SafeName(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            return name.Length == 0 || name == "." || name == ".." ? "upload" : name;
        }

        /// <summary>Splits a multipart/form-data body into its fields and file parts.</summary>
        private static void ReadMultipart(byte[] body, string boundary, Dictionary<string, string> fields, List<KeyValuePair<string, byte[]>> files)
        {
            Encoding latin1 = Encoding.Latin1;
            string text = latin1.GetString(body);
            foreach (string part in text.Split(new[] { "--" + boundary }, StringSplitOptions.None))
            {
                int headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (headerEnd < 0) continue;
                string headers = part.Substring(0, headerEnd);
                string content = part.Substring(headerEnd + 4);
                if (content.EndsWith("\r\n", StringComparison.Ordinal)) content = content.Substring(0, content.Length - 2);
                string name = HeaderValue(headers, "name");
                string fileName = HeaderValue(headers, "filename");
                if (fileName != null)
                {
                    files.Add(new KeyValuePair<string, byte[]>(fileName, latin1.GetBytes(content)));
                }
                else if (name != null)
                {
                    fields[name] = Encoding.UTF8.GetString(latin1.GetBytes(content));
                }
            }
        }

        private static string HeaderValue(string headers, string key)
        {
            Match match = Regex.Match(headers, @"\b" + key + "=(\"([^\"]*)\"|[^;\r\n]*)", RegexOptions.IgnoreCase);
            return match.Success ? match.Groups[1].Value.Trim('"') : null;
        }

        private static void Reply(HttpListenerContext context, int status, string text)
        {
            Reply(context, status, Encoding.UTF8.GetBytes(text));
        }

        private static void Reply(HttpListenerContext context, int status, byte[] content)
        {
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = content.Length;
            context.Response.OutputStream.Write(content, 0, content.Length);
            context.Response.Close();
        }
    }
}
