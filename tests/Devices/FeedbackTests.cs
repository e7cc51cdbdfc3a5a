/*
 * Checks how feedback is mailed. Two tests build FeedbackSender directly over doubles: Report
 * writes a real file and records its path, Mail captures subject, body and attachments or throws
 * SmtpException, and User is the signed-in user. The third starts a whole program session in a
 * temporary data folder, replaces only the system report service, points the mail server setting
 * at a local SMTP server, and reads back what that server received.
 */
namespace Tests.Devices
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Mail;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private;
    using CameraCompanion.ApplicationWindow.SystemReport;
    using CameraCompanion.NorraRia.Users;
    using global::Common.Settings;
    using MailServer;
    using Telvonex.UI.Mvvm;
    using Tests.Sites;
    using Xunit;

    /// <summary>
    /// The menu's feedback sender with the program's file operations; the system report, the
    /// signed-in user and the mail server are doubles; and the sender as the program resolves it,
    /// signed in, mailing through the mail server stand-in that the setting names (the report double
    /// stays).
    /// </summary>
    [Collection("Track")]
    public class FeedbackTests
    {
        /// <summary>
        /// Fresh doubles per test, because xUnit creates a new instance for each test; Fails set in
        /// one test never leaks into another.
        /// </summary>
        private readonly Report report = new Report();
        private readonly Mail mail = new Mail();

        [Fact]
        public async Task AnErrorIsMailedWithTheSystemReportWhichIsThenRemoved()
        {
            await this.Sender().SendFeedbackAsync(FeedbackCategory.Error, "It froze.", CancellationToken.None);

            // The subject is the category tag followed by the User double's name and e-mail
            // address.
            Assert.Equal("[ERROR] Ann Lee <ann@site.example>", this.mail.Subject);
            Assert.Equal("It froze.", this.mail.Body);
            // The one attachment is the file that the report double wrote.
            Assert.Equal(new[] { this.report.Written }, this.mail.Attachments);
            // The sender deletes the report once the mail has gone.
            Assert.False(File.Exists(this.report.Written));
        }

        [Fact]
        public async Task AFailedMailIsAFeedbackError()
        {
            // Makes SendMessageAsync throw SmtpException before anything is captured.
            this.mail.Fails = true;

            // The SMTP failure surfaces from the sender as FeedbackException.
            await Assert.ThrowsAsync<FeedbackException>(() => this.Sender().SendFeedbackAsync(FeedbackCategory.Information, "Nice.", CancellationToken.None));
            // No system report was generated for Information feedback.
            Assert.Null(this.report.Written);
        }

        [Fact]
        public async Task FeedbackReachesTheMailServerThatTheSettingNames()
        {
            // The session keeps its data in a fresh temp directory, which is deleted after the
            // session is disposed.
            var dataFolder = Directory.CreateTempSubdirectory("feedback").FullName;
            // The server accepts the feedback/secret login, and its Port is written into the
            // setting below.
            await using var server = new SmtpStandIn(new NetworkCredential("feedback", "secret"));
            // The system report's service reaches WPF's dialogs, which do not load here.
            await using (var session = await ProgramSession.StartAsync(dataFolder, replace: b => b.RegisterInstance(this.report).As<ISystemReportService>()))
            {
                // The setting is written through the session's own settings service, and the
                // sender resolved next mails to this host and port.
                session.Resolve<ISettingsService>().WriteSetting(session.Resolve<IFeedbackMailServerSetting>(), new FeedbackMailServer { Host = "127.0.0.1", Port = server.Port, UserName = "feedback", Password = "secret" });

                await session.Resolve<IFeedbackSender>().SendFeedbackAsync(FeedbackCategory.Information, "Nice.", CancellationToken.None);
            }

            // Runs only after the session's await using block has disposed it.
            Directory.Delete(dataFolder, true);
            var mail = Assert.Single(server.Messages);
            // The subject comes from the session's signed-in user, and the server saw the feedback
            // login.
            Assert.Equal(("[INFO] Site Owner <user@example.com>", "Nice.", "feedback"), (mail.Subject, mail.Body, mail.User));
        }

        /// <summary>
        /// Each call builds a sender over the class's doubles, with the program's FileOperations
        /// doing the file work.
        /// </summary>
        private FeedbackSender Sender() => new FeedbackSender(this.report, this.mail, new FileOperations(), new User());

        private sealed class Report : ISystemReportService
        {
            public string Written { get; private set; }

            public Task ChooseFileAndGenerateSystemReportAsync(IViewModelBase owner) => Task.CompletedTask;

            /// <summary>
            /// Writes real text to the given file name, so the sender's later deletion has a file
            /// to remove.
            /// </summary>
            public Task<bool> GenerateSystemReportAsync(string fileName, CancellationToken ct, bool openExplorer = true)
            {
                File.WriteAllText(fileName, "report");
                this.Written = fileName;
                return Task.FromResult(true);
            }
        }

        private sealed class Mail : IMailingService
        {
            public bool Fails { get; set; }

            public string Subject { get; private set; }

            public string Body { get; private set; }

            public string[] Attachments { get; private set; }

            /// <summary>
            /// When Fails is set it throws before recording anything; otherwise it keeps the
            /// subject, the body and a copied array of attachment paths.
            /// </summary>
            public Task SendMessageAsync(MailMessage message, IEnumerable<string> attachments, CancellationToken ct)
            {
                if (this.Fails)
                {
                    throw new SmtpException("No server.");
                }

                (this.Subject, this.Body, this.Attachments) = (message.Subject, message.Body, attachments.ToArray());
                return Task.CompletedTask;
            }
        }

        private sealed class User : ICurrentUserService
        {
            /// <summary>
            /// The fixed user whose name and address the subject must show.
            /// </summary>
            public NorraRiaUser CurrentUser { get; } = new NorraRiaUser("u1", "Ann", "Lee", "ann@site.example", false);

            public Task ClearUserAsync() => Task.CompletedTask;

            public Task<bool> UpdateCurrentUserAsync(CancellationToken ct = default) => Task.FromResult(true);
        }
    }
}
