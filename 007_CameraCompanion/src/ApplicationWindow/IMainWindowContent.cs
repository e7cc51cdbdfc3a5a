using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Help;

namespace CameraCompanion.ApplicationWindow
{
    /// <summary>
    /// A screen that fills the main window; it is entered when shown, left when replaced and then
    /// disposed.
    /// </summary>
    public interface IMainWindowContent : IDisposable
    {
        HelpId HelpId { get; }

        void Enter();

        Task EnterAsync(CancellationToken ct);

        void Leave();

        Task LeaveAsync(CancellationToken ct);
    }
}
