// Stand-in for the maker's Telvonex.UI library (not part of this commit): the dispatcher service.
// After Initialize (on the UI thread) work goes to that thread's WPF dispatcher, and runs inline when
// already on it. Before Initialize there is no UI dispatcher (as in the tests): work then runs inline
// on the calling thread, so the service itself touches no WPF type until Initialize is called.
namespace Telvonex.UI.UIDispatcher
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Threading;
    using Telvonex.Core.DependencyInjection;

    [SingleInstance]
    public class DispatcherService : IDispatcherService
    {
        private SynchronizationContext uiContext;
        private int uiThreadId;

        public void Initialize()
        {
            this.uiThreadId = Environment.CurrentManagedThreadId;
            this.uiContext = CreateUIContext();
        }

        public void DispatchOnUIThread(Action action)
        {
            this.DispatchOnUIThread<object>(() =>
            {
                action();
                return null;
            });
        }

        public T DispatchOnUIThread<T>(Func<T> func)
        {
            if (this.RunsInline())
            {
                return func();
            }

            var result = default(T);
            this.uiContext.Send(_ => result = func(), null);
            return result;
        }

        public Task DispatchOnUIThreadAsync(Action action)
        {
            return this.DispatchOnUIThreadAsync<object>(() =>
            {
                action();
                return null;
            });
        }

        public Task<T> DispatchOnUIThreadAsync<T>(Func<T> func)
        {
            if (this.RunsInline())
            {
                try
                {
                    return Task.FromResult(func());
                }
                catch (Exception ex)
                {
                    return Task.FromException<T>(ex);
                }
            }

            var completion = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            this.uiContext.Post(_ =>
            {
                try
                {
                    completion.SetResult(func());
                }
                catch (Exception ex)
                {
                    completion.SetException(ex);
                }
            }, null);
            return completion.Task;
        }

        public void BeginDispatchOnUIThread(Action action)
        {
            if (this.uiContext == null)
            {
                action();
                return;
            }

            this.uiContext.Post(_ => action(), null);
        }

        private bool RunsInline()
        {
            return this.uiContext == null || Environment.CurrentManagedThreadId == this.uiThreadId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static SynchronizationContext CreateUIContext()
        {
            return new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher);
        }
    }
}
