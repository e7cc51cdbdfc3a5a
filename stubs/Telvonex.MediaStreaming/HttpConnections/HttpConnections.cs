// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming.HttpConnections): how an HTTP connection to a device is made.
using System;
using System.Net;
using System.Net.Security;

namespace Telvonex.MediaStreaming.HttpConnections
{
    public class AuthenticationParameters
    {
        public AuthenticationParameters(NetworkCredential credentials, bool allowBasicAuthentication, RemoteCertificateValidationCallback certificateCallback)
        {
            this.Credentials = credentials;
            this.AllowBasicAuthentication = allowBasicAuthentication;
            this.CertificateCallback = certificateCallback;
        }

        public NetworkCredential Credentials { get; }

        public bool AllowBasicAuthentication { get; }

        public RemoteCertificateValidationCallback CertificateCallback { get; }
    }

    public class ConnectionBehavior
    {
        public ConnectionBehavior(AuthenticationParameters authenticationParameters, string address, ushort port, TimeSpan sendTimeout = default(TimeSpan))
        {
            this.AuthenticationParameters = authenticationParameters;
            this.Address = address;
            this.Port = port;
            this.SendTimeout = sendTimeout;
        }

        public AuthenticationParameters AuthenticationParameters { get; }

        public string Address { get; }

        public ushort Port { get; }

        public TimeSpan SendTimeout { get; }

        public virtual bool IsSecure => false;
    }

    public class SecureConnectionBehavior : ConnectionBehavior
    {
        public SecureConnectionBehavior(AuthenticationParameters authenticationParameters, string address, ushort port, TimeSpan sendTimeout = default(TimeSpan))
            : base(authenticationParameters, address, port, sendTimeout)
        {
        }

        public override bool IsSecure => true;
    }
}
