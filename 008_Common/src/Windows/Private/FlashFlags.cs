namespace Common.Windows.Private
{
    /// <summary>
    /// Flag values for FLASHWINFO.Flags, combined with bitwise OR.
    /// </summary>
    internal class FlashFlags
    {
        /// <summary>
        /// Stop flashing. The system restores the window to its original state.
        /// </summary>
        public const uint FlashStop = 0;

        /// <summary>
        /// Flash both the window caption and taskbar button.
        /// This is equivalent to setting the FLASHW_CAPTION | FLASHW_TRAY flags.
        /// </summary>
        public const uint FlashAll = 3;

        /// <summary>
        /// Flash continuously until the window comes to the foreground.
        /// </summary>
        public const uint FlashContinuously = 12;
    }
}
