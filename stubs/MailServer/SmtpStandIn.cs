// Stand-in for the mail server that the program's feedback goes through: a plain SMTP server on
// 127.0.0.1 (no TLS) that takes mail from a client signed in (AUTH LOGIN or PLAIN) with the sender's
// credentials it was given, and keeps each message it receives: the envelope, who signed in, and
// the subject, text and attachment names read from its MIME form.
namespace MailServer
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;

    public sealed class SmtpStandIn : IAsyncDisposable
    {
        private readonly TcpListener listener;
        private readonly NetworkCredential sender;
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private readonly Task accepting;

        /// <summary>Listens on 127.0.0.1 at the port given, else at a free one, for the sender given.</summary>
        public SmtpStandIn(NetworkCredential sender, int port = 0)
        {
            this.sender = sender;
            this.listener = new TcpListener(IPAddress.Loopback, port);
            this.listener.Start();
            this.accepting = this.AcceptAsync();
        }

        public int Port => ((IPEndPoint)this.listener.LocalEndpoint).Port;

        /// <summary>The messages received, in order.</summary>
        public ConcurrentQueue<ReceivedMail> Messages { get; } = new ConcurrentQueue<ReceivedMail>();

        /// <summary>Raised with each message as it is received.</summary>
        public event Action<ReceivedMail> Received;

        public async ValueTask DisposeAsync()
        {
            this.stop.Cancel();
            this.listener.Stop();
            await this.accepting;
        }

        private async Task AcceptAsync()
        {
            var sessions = new List<Task>();
            try
            {
                while (true)
                {
                    sessions.Add(this.ServeAsync(await this.listener.AcceptTcpClientAsync(this.stop.Token)));
                }
            }
            catch (Exception e) when (e is OperationCanceledException || e is SocketException || e is ObjectDisposedException)
            {
            }

            await Task.WhenAll(sessions);
        }

        private async Task ServeAsync(TcpClient client)
        {
            using (client)
            using (var reader = new StreamReader(client.GetStream(), Encoding.UTF8))
            using (var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true })
            {
                string user = null, from = null;
                var recipients = new List<string>();
                try
                {
                    await writer.WriteLineAsync("220 127.0.0.1 SMTP stand-in");
                    string line;
                    while ((line = await reader.ReadLineAsync(this.stop.Token)) != null)
                    {
                        var verb = line.Split(' ')[0].ToUpperInvariant();
                        var argument = line.Length > verb.Length ? line.Substring(verb.Length + 1).Trim() : string.Empty;
                        if (verb == "EHLO" || verb == "HELO")
                        {
                            await writer.WriteLineAsync("250-127.0.0.1\r\n250 AUTH LOGIN PLAIN");
                        }
                        else if (verb == "AUTH")
                        {
                            var (name, password) = await SignInAsync(argument, reader, writer);
                            var known = name == this.sender.UserName && password == this.sender.Password;
                            user = known ? name : null;
                            await writer.WriteLineAsync(known ? "235 Signed in" : "535 Unknown sender");
                        }
                        else if (user == null && (verb == "MAIL" || verb == "RCPT" || verb == "DATA"))
                        {
                            await writer.WriteLineAsync("530 Sign in first");
                        }
                        else if (verb == "MAIL" || verb == "RCPT")
                        {
                            var address = Regex.Match(argument, "<(.*?)>").Groups[1].Value;
                            from = verb == "MAIL" ? address : from;
                            recipients.AddRange(verb == "RCPT" ? new[] { address } : Array.Empty<string>());
                            await writer.WriteLineAsync("250 OK");
                        }
                        else if (verb == "DATA")
                        {
                            // DATA is taken even when no MAIL or RCPT came first, and the message
                            // is kept with whatever envelope there is, while SMTP servers answer
                            // 503 to DATA when there is no recipient.
                            await writer.WriteLineAsync("354 End with <CRLF>.<CRLF>");
                            var data = new StringBuilder();
                            while ((line = await reader.ReadLineAsync(this.stop.Token)) != null && line != ".")
                            {
                                data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                            }

                            var mail = new ReceivedMail(from, recipients.ToArray(), user, data.ToString());
                            this.Messages.Enqueue(mail);
                            this.Received?.Invoke(mail);
                            (from, recipients) = (null, new List<string>());
                            await writer.WriteLineAsync("250 Kept");
                        }
                        else if (verb == "QUIT")
                        {
                            await writer.WriteLineAsync("221 Bye");
                            return;
                        }
                        else
                        {
                            (from, recipients) = verb == "RSET" ? (null, new List<string>()) : (from, recipients);
                            await writer.WriteLineAsync(verb == "RSET" || verb == "NOOP" ? "250 OK" : "502 Not served");
                        }
                    }
                }
                catch (Exception e) when (e is IOException || e is OperationCanceledException || e is ObjectDisposedException || e is FormatException)
                {
                }
            }
        }

        /// <summary>The name and password of an AUTH LOGIN or AUTH PLAIN exchange, asking for what its first line leaves out.</summary>
        private static async Task<(string Name, string Password)> SignInAsync(string argument, StreamReader reader, StreamWriter writer)
        {
            var parts = argument.Split(' ');
            async Task<string> AskAsync(string prompt)
            {
                await writer.WriteLineAsync("334 " + prompt);
                return await reader.ReadLineAsync();
            }

            // Text that is not Base64, such as a client's "*" to cancel, throws FormatException,
            // and the session then ends with no reply, while SMTP answers 501.
            string Decode(string text) => Encoding.UTF8.GetString(Convert.FromBase64String(text ?? string.Empty));
            if (parts[0].Equals("PLAIN", StringComparison.OrdinalIgnoreCase))
            {
                var plain = Decode(parts.Length > 1 ? parts[1] : await AskAsync(string.Empty)).Split('\0');
                return plain.Length == 3 ? (plain[1], plain[2]) : (null, null);
            }

            // Any mechanism other than PLAIN runs as LOGIN, while an SMTP server answers 504 to a
            // mechanism it does not offer.
            var name = Decode(parts.Length > 1 ? parts[1] : await AskAsync("VXNlcm5hbWU6"));
            return (name, Decode(await AskAsync("UGFzc3dvcmQ6")));
        }
    }
}
