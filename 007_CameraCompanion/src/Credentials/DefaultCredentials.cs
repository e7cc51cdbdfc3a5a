/*
 * Holds a fixed fallback user name and password, combined once into one shared NetworkCredential
 * that is returned for devices without stored credentials.
 */
using System.Net;

namespace CameraCompanion.Credentials
{
    public static class DefaultCredentials
    {
        public static readonly string TelvonexUserName = "root";
        public static readonly string DefaultTelvonexPassword = "pass";
        public static readonly NetworkCredential DefaultNetworkCredential = new(TelvonexUserName, DefaultTelvonexPassword);
    }
}
