namespace Telvonex.MediaEngine.Streaming.Private
{
    using System;
    using System.Threading;

    /// <summary>
    /// One operation queued on an <see cref="AsyncDispatcher"/>: the work, its result or error, and
    /// the callback to post to the calling context once it has run. Waiters wait on
    /// <see cref="AsyncWaitHandle"/>, which is set when the item has run or was abandoned.
    /// </summary>
    internal class WorkItem : IAsyncResult, IDisposable
    {
        private readonly ManualResetEvent completedEvent = new ManualResetEvent(false);
        private volatile bool isCompleted;

        public WorkItem(Func<object> work, AsyncCallback callback, SynchronizationContext callingContext, bool isAwaitable, string description)
        {
            this.Work = work;
            this.Callback = callback;
            this.CallingContext = callingContext;
            this.IsAwaitable = isAwaitable;
            this.Description = description;
        }

        public Func<object> Work { get; }

        public AsyncCallback Callback { get; }

        public SynchronizationContext CallingContext { get; }

        /// <summary>
        /// Gets a value indicating whether a caller waits for this item.
        /// </summary>
        public bool IsAwaitable { get; }

        public string Description { get; }

        public object Result { get; set; }

        public Exception Error { get; set; }

        public object AsyncState => null;

        public WaitHandle AsyncWaitHandle => this.completedEvent;

        public bool CompletedSynchronously => false;

        public bool IsCompleted => this.isCompleted;

        public void SetCompletedEvent()
        {
            this.isCompleted = true;
            this.completedEvent.Set();
        }

        public void Dispose()
        {
            this.completedEvent.Dispose();
        }
    }
}
