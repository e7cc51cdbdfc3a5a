namespace Telvonex.Webrtc.Private
{
    using System;
    using Microsoft.MixedReality.WebRTC;

    /// <summary>
    /// Defines parameters for a webrtc session data channel.
    /// </summary>
    public class SessionDataChannelParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SessionDataChannelParameters"/> class.
        /// </summary>
        /// <param name="dataChannel">The webrtc data channel.</param>
        /// <param name="onDataChannelReleased">The delegate to invoke when the data channel is released.</param>
        public SessionDataChannelParameters(DataChannel dataChannel, Action<DataChannel> onDataChannelReleased)
        {
            this.DataChannel = dataChannel;
            this.OnDataChannelReleased = onDataChannelReleased;
        }

        /// <summary>
        /// Gets the webrtc data channel.
        /// </summary>
        public DataChannel DataChannel { get; }

        /// <summary>
        /// Gets the delegate to invoke when the data channel is released.
        /// </summary>
        public Action<DataChannel> OnDataChannelReleased { get; }
    }
}
