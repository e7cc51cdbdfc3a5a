using System;
using System.IO;
using Common.WindowsFirewall.Private;

namespace CameraCompanion.InitialSetup
{
    /// <summary>
    /// Adds the firewall rule that InitialSetupService asks for: the rule name and the program
    /// path, each in quotes. Exit codes as InitialSetupService reads them: 0 the rule is added,
    /// 1 invalid arguments, 2 the rule could not be added. On failure the reason goes to
    /// InitialSetup.log beside the helper, which InitialSetupService reads.
    /// </summary>
    internal static class Program
    {
        private const int Ok = 0;
        private const int InvalidArguments = 1;
        private const int UnexpectedError = 2;

        private static int Main(string[] args)
        {
            string logPath = Path.Combine(AppContext.BaseDirectory, "InitialSetup.log");
            if (args.Length != 2)
            {
                File.WriteAllText(logPath, $"Expected the rule name and the program path, got {args.Length} arguments.");
                return InvalidArguments;
            }

            try
            {
                new WindowsFirewallWrapper().AddRule(args[0].Trim('"'), args[1].Trim('"'));
                return Ok;
            }
            catch (Exception e)
            {
                File.WriteAllText(logPath, $"Could not add the firewall rule {args[0]} for {args[1]}: {e}");
                return UnexpectedError;
            }
        }
    }
}
