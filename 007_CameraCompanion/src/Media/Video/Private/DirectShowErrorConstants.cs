namespace CameraCompanion.Media.Video.Private
{
    /// <summary>
    /// HRESULT codes from DirectShow, used to map decoder failures to error states such as
    /// NoAudioHardware; values must match the platform codes exactly.
    /// </summary>
    internal static class DirectShowErrorConstants
    {
        /// <summary>
        /// Decoder failed to find an expected component.
        /// </summary>
        internal const uint ComponentMissing = 0x80040154U;

        /// <summary>
        /// Decoder can't render the stream on this computer.
        /// </summary>
        internal const uint DDrawCapsNotSuitable = 0x80040273U;

        /// <summary>
        /// Could not connect source and decoder.
        /// </summary>
        internal const uint CannotLoadSourceFilter = 0x80040241U;

        /// <summary>
        /// The decoder failed to find a module.
        /// </summary>
        internal const uint ModuleNotFound = 0x8007007EU;

        /// <summary>
        /// Requested audio is not available on the local sound card.
        /// </summary>
        internal const uint NoAudioHardware = 0x80040256U;

        /// <summary>
        /// Not enough memory to render stream.
        /// </summary>
        internal const uint OutOfMemory = 0x8007000EU;

        /// <summary>
        /// Failed to find the necessary d3d9 runtime (June 2010)
        /// </summary>
        internal const uint D3D9NotAvailable = 0x8876086AU;
    }
}
