namespace Common.NetUtilities
{
    using global::System;
    using global::System.Globalization;
    using global::System.Linq;
    using Telvonex.UI.Mvvm.Validation;
    using Common.Properties;

    public class NetworkAddressValidator : IValidationRule
    {
        private const char PortSeparator = ':';
        private const string AddressPrefix = "http://";

        public string ErrorMessage => Resources.NetworkAddressValidator_ErrorMessage_Invalid_address;

        public bool Validate(object value)
        {
            if (value is string hostname)
            {
                return !string.IsNullOrWhiteSpace(hostname) && IsValidHostName(hostname);
            }

            return false;
        }

        private static bool IsValidHostName(string hostName)
        {
            if (hostName.StartsWith(AddressPrefix, StringComparison.OrdinalIgnoreCase))
            {
                hostName = hostName.Substring(AddressPrefix.Length);
            }

            var hostParts = hostName.Split(PortSeparator);
            // IPv6 literals such as "::1" split into three or more parts and are rejected here.
            if (hostParts.Length > 2) // The link must be on the format x.x.x.x:port
            {
                return false;
            }

            if (hostParts.Length == 2)
            {
                // A trailing colon with no port is removed and the rest validated again, so
                // "host:" gives the same result as "host".
                if (hostName.EndsWith(PortSeparator.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal))
                {
                    return IsValidHostName(hostName.Substring(0, hostName.Length - 1));
                }
            }

            if (!ValidateAddress(hostParts[0]))
            {
                return false;
            }

            if (hostParts.Length == 2 && !ValidatePort(hostParts[1]))
            {
                return false;
            }

            return true;
        }

        private static bool ValidateAddress(string address)
        {
            var nameType = Uri.CheckHostName(address);
            // CheckHostName results Basic and Unknown fail, leaving Dns, IPv4 and IPv6.
            var isValidAddress = nameType != UriHostNameType.Basic && nameType != UriHostNameType.Unknown;

            // Edge cases that shouldn't pass validation that we want to reject.
            var isDigit = !address.Any(c => char.IsDigit(c) == false);
            var exceedsMaxLength = address.Length > 254;
            var tooSmall = address.Length == 1;
            var endedWithADash = address.EndsWith("-", StringComparison.Ordinal);
            var endedWithADot = address.EndsWith(".", StringComparison.Ordinal);
            var isNonRoutableAddress = string.Equals("0.0.0.0", address, StringComparison.Ordinal);
            var isMaxAddress = string.Equals("255.255.255.255", address, StringComparison.Ordinal);
            // isDigit is also true for an empty host, as in ":80", so that input is rejected too.
            var isRestrictedAddress = isDigit || exceedsMaxLength || tooSmall || endedWithADash || endedWithADot;

            return isValidAddress && !isRestrictedAddress && !isNonRoutableAddress && !isMaxAddress;
        }

        private static bool ValidatePort(string port)
        {
            // int.TryParse allows a sign and surrounding whitespace, but the range check still
            // limits the value; "0" and "65536" fail, "80" passes.
            return int.TryParse(port, out var value) && (value >= 1 && value <= ushort.MaxValue);
        }
    }
}
