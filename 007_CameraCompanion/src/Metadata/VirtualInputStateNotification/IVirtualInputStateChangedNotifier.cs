using System;

namespace CameraCompanion.Metadata.VirtualInputStateNotification
{
    /// <summary>
    /// Notifies of changes in virtual input.
    /// </summary>
    public interface IVirtualInputStateChangedNotifier
    {
        /// <summary>
        /// Consumers subscribe here; the publisher supplies the values.
        /// </summary>
        IObservable<VirtualInputNotification> VirtualInputChanged { get; }
    }
}
