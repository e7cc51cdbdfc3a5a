/*
 * Keeps a single exclusive flag, guarded by one lock, so application exit and software update
 * cannot both hold it. The first TryLock call sets its flag, and a repeated request for that same
 * flag also succeeds. A request for the other flag fails until ReleaseLock clears it.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.Common.Service.Private
{
    /// <summary>
    /// Service to control locks on executable updates
    /// </summary>
    [SingleInstance]
    class SoftwareUpdateLockService : ISoftwareUpdateLockService
    {
        private ApplicationLockFlag currentFlag;
        private readonly object syncObject = new object();

        public bool TryLockApplicationExit() => TrySetFlag(ApplicationLockFlag.ApplicationExit);

        public bool TryLockSoftwareUpdate() => TrySetFlag(ApplicationLockFlag.SoftwareUpdate);

        public void ReleaseLock()
        {
            lock (syncObject)
            {
                Log.Trace("Releasing lock");
                // Clears whichever flag is set, without checking which caller holds it.
                currentFlag = ApplicationLockFlag.NotSet;
            }
        }

        private bool TrySetFlag(ApplicationLockFlag requestedFlag)
        {
            lock (syncObject)
            {
                Log.Trace($"Setting lock for {requestedFlag}");
                Log.Trace($"Current flag is {currentFlag}");

                if (currentFlag == ApplicationLockFlag.NotSet)
                    currentFlag = requestedFlag;

                return currentFlag == requestedFlag;
            }
        }
    }
}
