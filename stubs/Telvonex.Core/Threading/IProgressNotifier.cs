// Stand-in for the maker's Telvonex.Core library (not part of this commit): the side of a progress
// that observers listen on.
namespace Telvonex.Core.Threading
{
    using System;

    public interface IProgressNotifier<T>
    {
        /// <summary>
        /// Raised with each reported value.
        /// </summary>
        event EventHandler<EventArgs<T>> NewProgress;
    }
}
