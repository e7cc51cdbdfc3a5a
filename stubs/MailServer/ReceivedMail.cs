// A message that the mail server stand-in received: its envelope, the sender signed in, and what
// its MIME form holds: headers (encoded words decoded), the text of its first text part (base64 or
// quoted-printable decoded) and the file names of its attachments.
namespace MailServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    public sealed class ReceivedMail
    {
        public ReceivedMail(string from, string[] recipients, string user, string data)
        {
            (this.From, this.Recipients, this.User, this.Data) = (from, recipients, user, data);
            var attachments = new List<string>();
            this.Headers = Read(data, out var body);
            this.Body = TextOf(this.Headers, body, attachments);
            this.Attachments = attachments;
        }

        public string From { get; }

        public string[] Recipients { get; }

        /// <summary>The sender's name it signed in with.</summary>
        public string User { get; }

        /// <summary>The message as sent after DATA.</summary>
        public string Data { get; }

        public IReadOnlyDictionary<string, string> Headers { get; }

        public string Subject => this.Headers.GetValueOrDefault("Subject");

        public string Body { get; }

        public IReadOnlyList<string> Attachments { get; }

        public override string ToString() => $"From {this.From} ({this.User}) to {string.Join(", ", this.Recipients)}: {this.Subject}\n{this.Body}\n{string.Join("\n", this.Attachments.Select(a => "attached: " + a))}";

        /// <summary>The headers of a part (unfolded, encoded words decoded) and its body.</summary>
        private static Dictionary<string, string> Read(string part, out string body)
        {
            var end = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            body = end < 0 ? string.Empty : part.Substring(end + 4);
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var line in Regex.Split(end < 0 ? part : part.Substring(0, end), "\r\n(?![ \t])"))
            {
                var colon = line.IndexOf(':');
                if (colon > 0)
                {
                    var value = Regex.Replace(line.Substring(colon + 1).Trim(), @"\?=\s+=\?", "?==?");
                    headers[line.Substring(0, colon)] = Regex.Replace(value, @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=", m => Encoding.GetEncoding(m.Groups[1].Value).GetString(
                        m.Groups[2].Value.ToUpperInvariant() == "B" ? Convert.FromBase64String(m.Groups[3].Value) : QuotedPrintable(m.Groups[3].Value.Replace('_', ' '))));
                }
            }

            return headers;
        }

        /// <summary>The decoded text of the first text part; the names of the parts that carry a file are added to attachments.</summary>
        private static string TextOf(IReadOnlyDictionary<string, string> headers, string body, List<string> attachments)
        {
            var type = headers.GetValueOrDefault("Content-Type") ?? "text/plain";
            var boundary = Regex.Match(type, "boundary=\"?([^\";]+)\"?").Groups[1].Value;
            if (type.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
            {
                var parts = body.Split("--" + boundary).Skip(1).TakeWhile(p => !p.StartsWith("--")).Select(p => p.Substring(2)).ToArray();
                var texts = parts.Select(p => TextOf(Read(p, out var partBody), partBody, attachments)).ToArray();
                return texts.FirstOrDefault(t => t != null);
            }

            var name = Regex.Match(headers.GetValueOrDefault("Content-Disposition") + ";" + type, "(?:file)?name=\"?([^\";]+)\"?");
            if (name.Success)
            {
                attachments.Add(name.Groups[1].Value);
                return null;
            }

            var charset = Regex.Match(type, "charset=\"?([^\";]+)\"?");
            var encoding = charset.Success ? Encoding.GetEncoding(charset.Groups[1].Value) : Encoding.ASCII;
            var transfer = headers.GetValueOrDefault("Content-Transfer-Encoding")?.ToLowerInvariant();
            return transfer == "base64" ? encoding.GetString(Convert.FromBase64String(body))
                : transfer == "quoted-printable" ? encoding.GetString(QuotedPrintable(Regex.Replace(body, "=\r\n", string.Empty)))
                : body.EndsWith("\r\n") ? body.Substring(0, body.Length - 2) : body;
        }

        private static byte[] QuotedPrintable(string text) =>
            Regex.Split(text, "(=[0-9A-Fa-f]{2})").SelectMany(s => s.Length == 3 && s[0] == '=' ? new[] { Convert.ToByte(s.Substring(1), 16) } : Encoding.ASCII.GetBytes(s)).ToArray();
    }
}
