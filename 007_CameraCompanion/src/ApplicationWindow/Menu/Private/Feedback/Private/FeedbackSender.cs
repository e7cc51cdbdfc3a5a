/*
 * Builds a feedback e-mail from the current user, a category and a message, and hands it to the
 * mailing service for sending. For the error category it first writes a system report zip into the
 * temp folder and attaches it if generation reports success. IO, SMTP and invalid-operation
 * failures are logged and rethrown wrapped in FeedbackException. The finally block deletes the
 * temporary report only when one was produced, so a non-error send never touches the file system.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net.Mail;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.ApplicationWindow.SystemReport;
using CameraCompanion.NorraRia.Users;

namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
    internal class FeedbackSender : IFeedbackSender
    {
        private const string FromAddress = "feedback.sender@mail.example";
        private const string FromDisplayName = "Customer Feedback";

        private const string ToAddress = "feedback@vendor.example";

        private const string InfoHeader = "[INFO]";
        private const string ErrorHeader = "[ERROR]";
        private const string DefaultHeader = "[UNKNOWN]";

        /// <summary>
        /// Placeholders are the category header, first name, last name and address in angle
        /// brackets; for example, an error report from a user with no e-mail gives "[ERROR] First
        /// Last &lt;Not logged in&gt;".
        /// </summary>
        private const string Subject = "{0} {1} {2} <{3}>";

        /// <summary>
        /// Used instead of the address when the user's e-mail is null, empty or whitespace.
        /// </summary>
        private const string DefaultEmail = "Not logged in";

        /// <summary>
        /// A fixed name under the temp path, so every error feedback writes its report to the same
        /// file.
        /// </summary>
        private const string ReportName = "server_report.zip";

        private readonly ISystemReportService systemReportService;
        private readonly IMailingService mailingService;
        private readonly IFileOperations fileOperations;
        private readonly ICurrentUserService currentUserService;

        public FeedbackSender(ISystemReportService systemReportService, IMailingService mailingService,
            IFileOperations fileOperations, ICurrentUserService currentUserService)
        {
            this.systemReportService = systemReportService;
            this.mailingService = mailingService;
            this.fileOperations = fileOperations;
            this.currentUserService = currentUserService;
        }

        /// <summary>
        /// Sends the feedback.
        /// </summary>
        /// <exception cref="FeedbackException">An unexpected network error has occurred.</exception>
        [SuppressMessage(
            "Microsoft.Reliability",
            "CA2000:Dispose objects before losing scope")]
        public async Task SendFeedbackAsync(FeedbackCategory category, string message, CancellationToken ct)
        {
            // Tells the finally block whether a report file exists to delete; path stays empty
            // unless the error branch runs.
            var reportFinished = false;
            var path = string.Empty;
            // Stays empty for non-error categories and for failed report generation, so the mail
            // then goes without attachments.
            IList<string> paths = new List<string>();

            try
            {
                var user = currentUserService.CurrentUser;
                // Without a user no mail is built and the method returns normally, without
                // throwing.
                if (user == null)
                {
                    Log.Warn("Current user information is not present. Abort sending email.");
                    return;
                }

                var subject = string.Format(CultureInfo.InvariantCulture, Subject, GetCategoryHeader(category), user.FirstName, user.LastName, string.IsNullOrWhiteSpace(user.Email) ? DefaultEmail : user.Email);

                var fromAddress = new MailAddress(FromAddress, FromDisplayName, Encoding.UTF8);
                var toAddress = new MailAddress(ToAddress);
                // Disposing the message also disposes the attachments the mailing service adds,
                // which releases the report file before the finally block deletes it.
                using (var mail = new MailMessage(fromAddress, toAddress)
                {
                    Subject = subject,
                    Body = message,
                    BodyEncoding = Encoding.UTF8,
                    SubjectEncoding = Encoding.UTF8
                })
                {
                    if (category == FeedbackCategory.Error)
                    {
                        path = Path.Combine(Path.GetTempPath(), ReportName);
                        // Awaited before sending so the zip is complete; only a true result makes
                        // it an attachment.
                        reportFinished = await systemReportService.GenerateSystemReportAsync(path, ct, false);
                        if (reportFinished)
                        {
                            paths.Add(path);
                        }
                    }

                    await mailingService.SendMessageAsync(mail, paths, ct);
                }
            }
            catch (IOException ex)
            {
                // Each of the three catch clauses logs and wraps the same way; any other exception
                // type, including cancellation, passes through unwrapped.
                Log.Warn("Unable to send email {0}", ex);
                throw new FeedbackException("Unable to send email", ex);
            }
            catch (SmtpException ex)
            {
                Log.Warn("Unable to send email {0}", ex);
                throw new FeedbackException("Unable to send email", ex);
            }
            catch (System.InvalidOperationException ex)
            {
                Log.Warn("Unable to send email {0}", ex);
                throw new FeedbackException("Unable to send email", ex);
            }
            finally
            {
                // Runs after the message is disposed; RemoveFile logs rather than throws, so a
                // failed delete does not hide the send's outcome.
                if (reportFinished)
                {
                    fileOperations.RemoveFile(path);
                }
            }
        }

        /// <summary>
        /// Information and Error get their own headers; any other enum value gets "[UNKNOWN]".
        /// </summary>
        private static string GetCategoryHeader(FeedbackCategory category)
        {
            switch (category)
            {
                case FeedbackCategory.Information:
                    return InfoHeader;
                case FeedbackCategory.Error:
                    return ErrorHeader;
                default:
                    return DefaultHeader;
            }
        }
    }
}
