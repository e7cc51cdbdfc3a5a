/*
 * Accepts an NTP server value only when it is not null, empty or whitespace and not exactly equal,
 * by ordinal comparison, to DefaultNtpAddress.
 */
using System;

namespace Common.System
{
    class NtpValidator : INtpValidator
    {
        const string DefaultNtpAddress = "0.0.0.0";

        public bool IsNtpServerValid(string ntpServerInUse)
        {
            return !string.IsNullOrWhiteSpace(ntpServerInUse) &&
                   !string.Equals(ntpServerInUse, DefaultNtpAddress, StringComparison.Ordinal);
        }
    }
}
