/*
 * Publishes each change of the error count as an observable stream.
 */
using System;

namespace CameraCompanion.ApplicationWindow.Workspace
{
    internal interface IErrorCountService
    {
        IObservable<ErrorCount> ErrorCountChanged { get; }
    }
}
