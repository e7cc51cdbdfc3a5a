/*
 * Contract for the object that decides what fills the main window. It exposes the current content
 * and an observable of each change, and it is disposable. StartAsync begins its work, and the
 * other tasks switch the content.
 */
using System;
using System.Threading.Tasks;

namespace CameraCompanion.ApplicationWindow
{
    /// <summary>
    /// Owns which screen fills the main window.
    /// </summary>
    public interface IMainWindowContentSelector : IDisposable
    {
        IMainWindowContent CurrentContent { get; }

        IObservable<IMainWindowContent> ContentChanged { get; }

        Task StartAsync();

        Task ShowSignInPageAsync();

        Task SetAndNotifyCurrentContentAsync(IMainWindowContent newContent);

        Task RestartInOfflineModeAsync();
    }
}
