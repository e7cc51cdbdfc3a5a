using System;
using System.Runtime.InteropServices;
using Telvonex.Core.Logging;
using NetFwTypeLib;

namespace Common.WindowsFirewall.Private
{
    /// <summary>
    /// This class wraps functionality related to the firewall in the OS.
    /// </summary>
    internal class WindowsFirewallWrapper : IWindowsFirewallWrapper, WindowsFirewall.IWindowsFirewallWrapper
    {
        /// <summary>
        /// Null when the COM object could not be created. Every member then falls back to a
        /// default.
        /// </summary>
        private readonly INetFwMgr firewallManager;

        /// <summary>
        /// Default constructor. It initializes the firewall manager.
        /// </summary>
        public WindowsFirewallWrapper()
        {
            try
            {
                // Passing true makes a missing ProgID throw, and that exception is caught below.
                var firewallManagerType = Type.GetTypeFromProgID("HNetCfg.FwMgr", true);
                this.firewallManager = (INetFwMgr)Activator.CreateInstance(firewallManagerType);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Could not create an instance of the firewall manager. The Windows firewall service is probable not running.");
            }
        }

        /// <summary>
        /// Checks to see if the firewall is enabled.
        /// </summary>
        public bool IsEnabled()
        {
            // Reports false when the manager is unavailable.
            return this.firewallManager?.LocalPolicy.CurrentProfile.FirewallEnabled ?? false;
        }

        /// <summary>
        /// Checks to see if there is an exception made for the file and port in the firewall UDP protocol.
        /// </summary>
        /// <param name="filePath">The path to the file.</param>
        /// <param name="port">The port number.</param>
        /// <returns><c>true</c> if an exception has been made and <c>false</c> if not.</returns>
        public bool IsPortAllowedForUdp(string filePath, int port = 0)
        {
            // Without a manager the check passes, so callers go ahead and surface any failure
            // themselves.
            if (this.firewallManager == null)
            {
                // Just allow and let the actually method call handle the error.
                return true;
            }

            try
            {
                this.firewallManager.IsPortAllowed(filePath, NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY, port,
                    null, NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP, out var isTrue, out _);

                // IsPortAllowed returns its result through an object out parameter, so it must be
                // unboxed.
                return (bool)isTrue;
            }

            catch (AggregateException ex)
            {
                // Only AggregateException is caught here. COM exceptions from the call propagate
                // to the caller.
                Log.Warn($"Failed to check firewall port '{port}': {ex}");
                return false;
            }
        }

        /// <summary>
        /// Adds an enabled inbound rule that allows the executable, under the given name, through
        /// the firewall policy of every profile; needs elevation, and throws when it fails.
        /// </summary>
        /// <param name="ruleName">The name the rule is listed under.</param>
        /// <param name="filePath">The path to the executable the rule allows.</param>
        public void AddRule(string ruleName, string filePath)
        {
            dynamic rule = Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FWRule", true));
            rule.Name = ruleName;
            rule.ApplicationName = filePath;
            rule.Action = 1; // NET_FW_ACTION_ALLOW
            rule.Enabled = true;
            dynamic policy = Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2", true));
            policy.Rules.Add(rule);
        }
    }
}
