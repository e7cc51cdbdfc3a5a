namespace CameraCompanion.Common.Service
{
    /// <summary>
    /// One lock that keeps a software update and application exit apart, so an update is not cut
    /// short by exit and exit does not start mid update. Only one of the two can hold it at a time,
    /// and the holder must release it.
    /// </summary>
    internal interface ISoftwareUpdateLockService
    {
        /// <summary>
        /// Try to lock the application exit.
        /// </summary>
        /// <returns>True if lock was set, otherwise false.</returns>
        bool TryLockApplicationExit();

        /// <summary>
        /// Try to lock a software update.
        /// </summary>
        /// <returns>True if lock was set, otherwise false.</returns>
        bool TryLockSoftwareUpdate();

        /// <summary>
        /// Release the lock.
        /// </summary>
        void ReleaseLock();
    }
}
