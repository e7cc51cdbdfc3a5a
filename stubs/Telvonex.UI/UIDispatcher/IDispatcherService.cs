// Stand-in for the maker's Telvonex.UI library (not part of this commit): runs work on the UI thread.
namespace Telvonex.UI.UIDispatcher
{
    using System;
    using System.Threading.Tasks;

    public interface IDispatcherService
    {
        /// <summary>
        /// Called once on the UI thread before the application runs; that thread's dispatcher is used from then on.
        /// </summary>
        void Initialize();

        void DispatchOnUIThread(Action action);

        T DispatchOnUIThread<T>(Func<T> func);

        Task DispatchOnUIThreadAsync(Action action);

        Task<T> DispatchOnUIThreadAsync<T>(Func<T> func);

        void BeginDispatchOnUIThread(Action action);
    }
}
