// Starts the mail server stand-in on its own, for a run of the program: on 127.0.0.1 at the port
// given (else a free one), for the sender named (feedback / feedback unless given), until it is
// stopped (Ctrl+C or a termination signal). It prints the FeedbackMailServer setting that points
// the program's feedback at it, as the program's application settings file takes it, and each
// message as it arrives.
namespace MailServer
{
    using System;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;

    internal static class Program
    {
        public static async Task Main(string[] args)
        {
            var sender = new NetworkCredential(args.Length > 1 ? args[1] : "feedback", args.Length > 2 ? args[2] : "feedback");
            await using var server = new SmtpStandIn(sender, args.Length > 0 ? int.Parse(args[0]) : 0);
            server.Received += mail => Console.WriteLine(mail);
            Console.WriteLine($@"<FeedbackMailServerSetting>
  <FeedbackMailServer>
    <Host>127.0.0.1</Host>
    <Port>{server.Port}</Port>
    <UserName>{sender.UserName}</UserName>
    <Password>{sender.Password}</Password>
  </FeedbackMailServer>
</FeedbackMailServerSetting>");
            // Ctrl+C or a termination signal ends it (a second one ends it at once).
            var stopped = new TaskCompletionSource();
            Action<PosixSignalContext> stop = signal => signal.Cancel = stopped.TrySetResult();
            using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, stop);
            using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, stop);
            await stopped.Task;
        }
    }
}
