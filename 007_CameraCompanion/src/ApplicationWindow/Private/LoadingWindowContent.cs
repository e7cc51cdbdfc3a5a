/*
 * Window content that does nothing. It has no help topic, and every lifecycle call, synchronous or
 * asynchronous, returns at once, so a content selector can enter, leave and dispose it freely.
 */
using System.Threading;
using System.Threading.Tasks;

using Common.Help;

namespace CameraCompanion.ApplicationWindow.Private
{
    internal class LoadingWindowContent : ILoadingWindowContent
    {
        public HelpId HelpId => HelpId.None;

        public void Dispose()
        {
        }

        public void Enter()
        {
        }

        public Task EnterAsync(CancellationToken ct)
        {
            return Task.CompletedTask;
        }

        public void Leave()
        {
        }

        public Task LeaveAsync(CancellationToken ct)
        {
            return Task.CompletedTask;
        }
    }
}
