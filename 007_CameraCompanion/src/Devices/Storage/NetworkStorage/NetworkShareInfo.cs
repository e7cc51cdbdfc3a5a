/*
 * Describes a network share by display name, host address and share name plus optional
 * credentials, and builds its UNC path from them. Equality and hashing use only the name, address
 * and share name, compared ordinally. Two instances that differ only in user name or password are
 * therefore equal.
 */
using System;
using System.Globalization;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Devices.Storage.NetworkStorage
{
    public class NetworkShareInfo : IEquatable<NetworkShareInfo>
    {
        public NetworkShareInfo(string niceName, string address, string shareName, string userName = null, string password = null)
        {
            // The three required parts must be non-null because Equals and GetHashCode dereference
            // them, while the credentials may be null.
            Parameter.RequiresNotNull(niceName);
            Parameter.RequiresNotNull(address);
            Parameter.RequiresNotNull(shareName);

            NiceName = niceName;
            Address = address;
            ShareName = shareName;
            UserName = userName;
            Password = password;
        }

        public string NiceName { get; }

        public string Address { get; }

        public string ShareName { get; }

        public string UserName { get; }

        public string Password { get; }

        /// <summary>
        /// For address "nas01" and share "rec" the path is \\nas01\rec. Invariant culture keeps the
        /// text the same in every locale.
        /// </summary>
        public string Path => string.Format(CultureInfo.InvariantCulture, @"\\{0}\{1}", Address, ShareName);

        public bool IsAnonymousUser
        {
            get
            {
                // A null or empty user name means anonymous access, whatever Password holds.
                return string.IsNullOrEmpty(UserName);
            }
        }

        public static bool operator ==(NetworkShareInfo first, NetworkShareInfo second)
        {
            // The static object.Equals handles null on either side and otherwise calls the
            // Equals(object) override.
            return Equals(first, second);
        }

        public static bool operator !=(NetworkShareInfo first, NetworkShareInfo second)
        {
            return !Equals(first, second);
        }

        public bool Equals(NetworkShareInfo other)
        {
            // This uses the overloaded ==, which reaches object.Equals(other, null) and is true
            // only for a null reference, so there is no recursion.
            if (other == null)
            {
                return false;
            }

            return NiceName.Equals(other.NiceName, StringComparison.Ordinal) &&
                   Address.Equals(other.Address, StringComparison.Ordinal) &&
                   ShareName.Equals(other.ShareName, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            // string.GetHashCode is ordinal, which matches the ordinal comparisons in Equals.
            return NiceName.GetHashCode() ^ Address.GetHashCode() ^ ShareName.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as NetworkShareInfo);
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"{Address} \"{ShareName}\"");
        }
    }
}
