/*
 * Exposes FolderEventNotification values as an observable; the interface offers no way to publish
 * them.
 */
using System;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events
{
    /// <summary>
    /// Implemented by FolderEventNotifier.
    /// </summary>
    internal interface IFolderEventNotifier
    {
        IObservable<FolderEventNotification> FolderEvent { get; }
    }
}
