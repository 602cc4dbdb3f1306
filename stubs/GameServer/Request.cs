// Stand-in part of the game's web server (not available here): one HTTP/1.1 request as a proxy receives it
// (absolute address in the request line) or as a server does (path plus Host header).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    sealed class Request
    {
        const int MaxHead = 64 * 1024;
        const int MaxBody = 1024 * 1024;

        public string Method;
        public string Host = string.Empty;
        public string Path = "/";
        public string Query = string.Empty;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = new byte[0];

        public static async Task<Request> Read(Stream stream, CancellationToken stop)
        {
            MemoryStream head = new MemoryStream();
            byte[] one = new byte[1];
            // Reads byte by byte up to the blank line so no body bytes are consumed with the head.
            while (!EndsWithBlankLine(head))
            {
                int n = await stream.ReadAsync(one, 0, 1, stop);
                if (n == 0)
                    return null;
                head.WriteByte(one[0]);
                if (head.Length > MaxHead)
                    throw new InvalidDataException("request head too long");
            }
            string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.None);
            string[] parts = lines[0].Split(' ');
            if (parts.Length < 3)
                throw new InvalidDataException("bad request line");
            Request request = new Request();
            request.Method = parts[0].ToUpperInvariant();
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0)
                    request.Headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
            }
            request.SetTarget(parts[1]);
            string length;
            if (request.Headers.TryGetValue("Content-Length", out length))
            {
                int count = int.Parse(length);
                if (count < 0 || count > MaxBody)
                    throw new InvalidDataException("bad body length");
                request.Body = new byte[count];
                int read = 0;
                while (read < count)
                {
                    int n = await stream.ReadAsync(request.Body, read, count - read, stop);
                    if (n == 0)
                        throw new EndOfStreamException();
                    read += n;
                }
            }
            return request;
        }

        static bool EndsWithBlankLine(MemoryStream head)
        {
            byte[] b = head.GetBuffer();
            long n = head.Length;
            return n >= 4 && b[n - 4] == '\r' && b[n - 3] == '\n' && b[n - 2] == '\r' && b[n - 1] == '\n';
        }

        void SetTarget(string target)
        {
            string host;
            Uri absolute;
            if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(target, UriKind.Absolute, out absolute))
            {
                host = absolute.Host;
                target = absolute.PathAndQuery;
            }
            else
            {
                Headers.TryGetValue("Host", out host);
                host = host ?? string.Empty;
                int colon = host.LastIndexOf(':');
                if (colon >= 0 && !host.EndsWith("]"))
                    host = host.Substring(0, colon);
            }
            Host = host.ToLowerInvariant();
            int q = target.IndexOf('?');
            Path = Uri.UnescapeDataString(q >= 0 ? target.Substring(0, q) : target);
            Query = q >= 0 ? target.Substring(q + 1) : string.Empty;
        }

        // Query fields, then form fields of a POST body (a form field wins over a query field of the same name).
        public Dictionary<string, string> Fields()
        {
            Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.Ordinal);
            AddFields(fields, Query);
            string type;
            if (Body.Length > 0 && Headers.TryGetValue("Content-Type", out type) && type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                AddFields(fields, Encoding.UTF8.GetString(Body));
            return fields;
        }

        static void AddFields(Dictionary<string, string> fields, string text)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string key = eq >= 0 ? pair.Substring(0, eq) : pair;
                string value = eq >= 0 ? pair.Substring(eq + 1) : string.Empty;
                fields[Decode(key)] = Decode(value);
            }
        }

        static string Decode(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}
