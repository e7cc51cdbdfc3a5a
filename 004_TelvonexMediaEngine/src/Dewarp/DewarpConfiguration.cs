namespace Telvonex.MediaEngine.Dewarp
{
    using System.Windows.Media.Media3D;
    using Telvonex.MediaEngine.Dewarp.Data;

    /// <summary>
    /// Configuration for dewarp.
    /// </summary>
    public class DewarpConfiguration
    {
        /// <summary>
        /// Static instance setting no dewarp.
        /// </summary>
        public static readonly DewarpConfiguration NoDewarp = new DewarpConfiguration();
        /// <summary>
        /// Vector3D is a value type, so the profile is copied in and out and cannot be changed
        /// through the configuration.
        /// </summary>
        private readonly Vector3D lensProfile;

        /// <summary>
        /// Constructs a new <see cref="DewarpConfiguration"/> instance.
        /// </summary>
        /// <param name="tiltOrientation">Determines the camera mounting position and provides a hint on dewarp geometry to use.</param>
        /// <param name="lensProfile">The lens profile used for dewarping.</param>
        /// <param name="isSimulatedPauseHandlingRequested">A value indicating whether the source filter should wait for enough data to fill the jitter buffer, rather than unpausing on the first data packet received.</param>
        /// <param name="initialPtzState">The initial <see cref="DewarpPtzState"/> of the video player instantiated from this configuration.</param>
        public DewarpConfiguration(TiltOrientation tiltOrientation, Vector3D lensProfile, bool isSimulatedPauseHandlingRequested, DewarpPtzState initialPtzState = null)
        {
            this.TiltOrientation = tiltOrientation;
            this.lensProfile = lensProfile;
            // Every public instance requests dewarp. Only the NoDewarp singleton reports false.
            this.IsDewarpRequested = true;
            // The fallback runs after TiltOrientation is assigned, because GetDefaultState reads
            // it. GetDefaultState rejects NotApplicable, so passing that orientation with no PTZ
            // state fails here.
            this.InitialPtzState = initialPtzState ?? DewarpPtzState.GetDefaultState(this.TiltOrientation);
            this.IsSimulatedPauseHandlingRequested = isSimulatedPauseHandlingRequested;
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="DewarpConfiguration"/> class from being created.
        /// </summary>
        private DewarpConfiguration()
        {
            // NoDewarp leaves InitialPtzState null, because GetDefaultState cannot accept
            // NotApplicable. Callers must check IsDewarpRequested before reading it.
            this.lensProfile = default(Vector3D);
            this.TiltOrientation = TiltOrientation.NotApplicable;
            this.IsDewarpRequested = false;
            this.IsSimulatedPauseHandlingRequested = false;
        }

        /// <summary>
        /// Gets the lens profile to be used by dewarping.
        /// </summary>
        public Vector3D LensProfile => this.lensProfile;

        /// <summary>
        /// Gets the tilt orientation of the camera, determining mounting geometry.
        /// </summary>
        public TiltOrientation TiltOrientation { get; }

        /// <summary>
        /// Gets the initial <see cref="DewarpPtzState"/> of the video player instantiated from this configuration.
        /// </summary>
        public DewarpPtzState InitialPtzState { get; }

        /// <summary>
        /// Gets a value indicating whether dewarp is requested.
        /// </summary>
        public bool IsDewarpRequested { get; }

        /// <summary>
        /// Gets a value indicating whether the source filter should wait for enough data to fill the jitter buffer, rather than unpausing on the first data packet received.
        /// </summary>
        public bool IsSimulatedPauseHandlingRequested { get; }
    }
}
