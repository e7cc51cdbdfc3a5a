/*
 * Chooses an SMTP client for every send and adds each attachment path to the caller's message as a
 * file attachment. A host from the feedback mail server setting takes precedence. With no host, a
 * short ping decides between the internal server and the built-in fallback server. The send task
 * is wrapped with the cancellation token and a continuation that awaits it through CleanupAsync,
 * which logs and swallows its expected failures.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
    /// <summary>
    /// Sends mail through the server that the feedback mail server setting gives; where it gives no
    /// host, through the internal server when it answers a ping, otherwise through the public
    /// service over TLS on port 587.
    /// </summary>
    internal class MailingService : IMailingService
    {
        private const string TelvonexMailserver = "mailserver.example";

        private const string GmailUser = "feedback.sender@mail.example";
        private const string GmailPassword = "<smtp-password>";
        private const string GmailServer = "smtp.gmail.com";
        private const int GmailPort = 587;

        /// <summary>
        /// Milliseconds; a reply slower than this counts as not reaching the internal server.
        /// </summary>
        private const int PingTimeout = 128;
        /// <summary>
        /// Milliseconds; set only on the client in the second branch.
        /// </summary>
        private const int MailTimeout = 5000;

        private readonly IFeedbackMailServerSetting feedbackMailServerSetting;

        public MailingService(IFeedbackMailServerSetting feedbackMailServerSetting)
        {
            this.feedbackMailServerSetting = feedbackMailServerSetting;
        }

        [SuppressMessage(
            "Microsoft.Reliability",
            "CA2000:Dispose objects before losing scope")]
        public async Task SendMessageAsync(MailMessage message, IEnumerable<string> attachments, CancellationToken ct)
        {
            Parameter.RequiresNotNull(message);
            Parameter.RequiresNotNull(attachments);

            var server = this.feedbackMailServerSetting.Value;
            // A whitespace-only host counts as not given; when true, host, port, TLS and
            // credentials all come from the setting.
            var given = !string.IsNullOrWhiteSpace(server.Host);
            // The && short-circuits, so the ping only runs when no host is configured.
            var onTelvonexNetwork = !given && await IsOnTelvonexNetworkAsync();

            if (onTelvonexNetwork)
            {
                // Only the host is set here; port, TLS and credentials keep SmtpClient's defaults.
                using (var client = new SmtpClient(TelvonexMailserver))
                {
                    foreach (var attachment in attachments)
                    {
                        // An attachment made from a path opens that file; it stays open until the
                        // message is disposed by its owner.
                        message.Attachments.Add(new Attachment(attachment));
                    }

                    await client.SendMailAsync(message)
                        .WithCancellationAsync(task => CleanupAsync(task).FailOnFaulted(), ct);
                }
            }
            else
            {
                // For example, an empty host gives the fallback server on port 587 with TLS and
                // built-in credentials. A host on port 25 with EnableSsl false uses exactly those
                // values with the setting's user name and password. TLS is forced on only for the
                // fallback server.
                var smtpClient = new SmtpClient
                {
                    Timeout = MailTimeout,
                    Host = given ? server.Host : GmailServer,
                    Port = given ? server.Port : GmailPort,
                    EnableSsl = !given || server.EnableSsl,
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    UseDefaultCredentials = false,
                    Credentials = given ? new NetworkCredential(server.UserName, server.Password) : new NetworkCredential(GmailUser, GmailPassword)
                };

                using (var client = smtpClient)
                {
                    foreach (var attachment in attachments)
                    {
                        message.Attachments.Add(new Attachment(attachment));
                    }

                    await client.SendMailAsync(message)
                        .WithCancellationAsync(task => CleanupAsync(task).FailOnFaulted(), ct);
                }
            }
        }

        /// <summary>
        /// Returns true only for a non-null reply with Success status. A PingException, for example
        /// for an unresolvable host, derives from InvalidOperationException and is logged as false.
        /// </summary>
        private static async Task<bool> IsOnTelvonexNetworkAsync()
        {
            Ping ping = null;

            try
            {
                ping = new Ping();
                var reply = await ping.SendPingAsync(TelvonexMailserver, PingTimeout);
                return reply != null && reply.Status == IPStatus.Success;
            }
            catch (System.InvalidOperationException ex)
            {
                Log.Info("Internal mail server is not available. {0}", ex);
                return false;
            }
        }

        /// <summary>
        /// Observes the send task's outcome: cancellation, IO, SMTP and invalid-operation
        /// exceptions are written to the debug log and swallowed, while any other exception type is
        /// rethrown to the caller's continuation.
        /// </summary>
        private static async Task CleanupAsync(Task task)
        {
            try
            {
                await task;
            }
            catch (System.OperationCanceledException e)
            {
                Log.Debug(e);
            }
            catch (IOException e)
            {
                Log.Debug(e);
            }
            catch (SmtpException e)
            {
                Log.Debug(e);
            }
            catch (System.InvalidOperationException e)
            {
                Log.Debug(e);
            }
        }
    }
}
