// Stand-in for the maker's Telvonex.Core library (not part of this commit): a progress that passes
// each reported value to its handler and to the NewProgress listeners.
namespace Telvonex.Core.Threading
{
    using System;

    public class Progress<T> : IProgress<T>
    {
        private readonly Action<T> handler;

        public Progress()
        {
        }

        public Progress(Action<T> handler)
        {
            this.handler = handler;
        }

        public event EventHandler<EventArgs<T>> NewProgress;

        /// <summary>
        /// A progress that nobody listens to, for work whose caller wants no reports.
        /// </summary>
        public static IProgressProducer<T> None { get; } = new Progress<T>();

        public void Report(T value)
        {
            this.handler?.Invoke(value);
            this.NewProgress?.Invoke(this, new EventArgs<T>(value));
        }
    }
}
