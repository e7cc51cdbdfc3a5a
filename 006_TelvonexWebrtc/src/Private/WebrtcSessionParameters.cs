namespace Telvonex.Webrtc.Private
{
    using System;
    using System.Collections.Generic;
    using Telvonex.Webrtc.Private.Messages;
    using Microsoft.MixedReality.WebRTC;

    /// <summary>
    /// Defines parameters for a webrtc session.
    /// </summary>
    internal class WebrtcSessionParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebrtcSessionParameters"/> class.
        /// </summary>
        /// <param name="target">The webrtc target.</param>
        /// <param name="sessionId">The session id.</param>
        /// <param name="token">The authorization token.</param>
        /// <param name="iceServers">The ice servers to use.</param>
        /// <param name="onMessageReceived">The on message received observable.</param>
        public WebrtcSessionParameters(Target target, string sessionId, string token, List<IceServer> iceServers, IObservable<IMessage> onMessageReceived)
        {
            this.Target = target;
            this.SessionId = sessionId;
            this.Token = token;
            this.IceServers = iceServers;
            this.OnMessageReceived = onMessageReceived;
        }

        /// <summary>
        /// Gets the webrtc target.
        /// </summary>
        public Target Target { get; }

        /// <summary>
        /// Gets the session id.
        /// </summary>
        public string SessionId { get; }

        /// <summary>
        /// Gets the session authorization token.
        /// </summary>
        public string Token { get; }

        /// <summary>
        /// Gets the ice servers.
        /// </summary>
        public List<IceServer> IceServers { get; }

        /// <summary>
        /// Gets the message observable.
        /// </summary>
        public IObservable<IMessage> OnMessageReceived { get; }
    }
}
