/*
 * Declares the asynchronous mail-sending contract that the feedback code uses.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net;
using System.Threading.Tasks;
using System.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
    internal interface IMailingService
    {
        /// <summary>
        /// Sends the message with the given attachments, which are passed as strings; the token can
        /// cancel the send.
        /// </summary>
        Task SendMessageAsync(MailMessage message, IEnumerable<string> attachments, CancellationToken ct);
    }
}
