namespace Telvonex.MediaEngine.Streaming.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Logging;

    using MediaEngine_Intermediate_DirectShow;

    using Path = System.IO.Path;
    using Task = System.Threading.Tasks.Task;

    /// <summary>
    /// Methods, all of which are thread-safe, to invoke operations on a dedicated dispatcher thread asynchronously.
    /// </summary>
    /// <remarks>
    /// This class is thread-safe.
    /// </remarks>
    internal class AsyncDispatcher : IDisposable
    {
        #region Fields

        private readonly ILog log = Log.Create();

        private readonly Queue<WorkItem> workItemQueue = new Queue<WorkItem>();

        private readonly object workItemQueueLock = new object();

        private readonly object directShowLock = new object();

        private readonly int workItemTimeoutMs = 60000;

        private readonly AutoResetEvent workItemEvent = new AutoResetEvent(false);

        private readonly Action periodicCallback;
        
        private readonly Thread workerThread;

        private DirectShowBridge directShowBridge;

        private bool disposed;

        private WorkItem currentWorkItem;

        private WorkItem shutdownWorkItem;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncDispatcher"/> class.
        /// </summary>
        /// <param name="periodicCallback">Callback invoked periodically while waiting for DirectShow events.</param>
        public AsyncDispatcher(Action periodicCallback)
        {
            this.periodicCallback = periodicCallback;
            // The worker is an STA background thread, so the DirectShow objects created and pumped
            // on it keep their apartment. The thread does not keep the process alive.
            this.workerThread = new Thread(this.DispatchWorker);
            this.workerThread.SetApartmentState(ApartmentState.STA);
            this.workerThread.IsBackground = true;
            this.workerThread.Name = String.Format(System.Globalization.CultureInfo.InvariantCulture, "<{0}>AsyncDispatcher", this.workerThread.ManagedThreadId);
            this.workerThread.Start();
        }

        #region Methods

        /// <summary>
        /// Shuts down this dispatcher by enqueueing a work item that abandons all pending work items.
        /// </summary>
        public void Dispose()
        {
            this.log.Debug("Dispose initiated");

            // Shutdown runs as an ordinary work item, so everything queued before it still
            // executes. Only items queued behind it are abandoned. A second Dispose call returns
            // null from EnqueueWorkItem once disposed is set, or finds disposed true and returns.
            this.EnqueueWorkItem(this.shutdownWorkItem = CreateWorkItem(() =>
            {
                lock (this.workItemQueueLock)
                {
                    if (this.disposed)
                    {
                        return;
                    }

                    // The event is disposed under the queue lock, so no enqueue can Set it
                    // afterwards. Every enqueue checks disposed under the same lock.
                    this.workItemEvent.Dispose();

                    foreach (var pendingItem in this.workItemQueue)
                    {
                        Log.Debug($"Work item: '{pendingItem.Description}' abandoned during shut down.");
                        // Abandoned items are completed without running. Waiters in DoWorkItem
                        // wake up, Result stays null, and their callbacks are never invoked.
                        pendingItem.SetCompletedEvent();
                    }

                    this.workItemQueue.Clear();
                    this.disposed = true;

                    this.log.Debug("Dispatcher disposed");
                }
            }, description: nameof(this.Dispose)));
        }
        
        /// <summary>
        /// Enqueues a work item in this dispatcher.
        /// </summary>
        /// <param name="item">The work item to be dispatched.</param>
        /// <returns>
        /// Returns the enqueued <see cref="WorkItem"/> if the enqueueing is successful,
        /// otherwise returns the null if this object is disposed.
        /// </returns>
        /// <remarks>
        /// This method is thread safe.
        /// </remarks>
        public IAsyncResult EnqueueWorkItem(WorkItem item)
        {
            lock (this.workItemQueueLock)
            {
                // Once disposed, the item is disposed and null is returned. Callers must handle
                // null; the DoWorkItem overloads use ?. for that.
                if (this.disposed)
                {
                    item.Dispose();
                    return null;
                }

                this.workItemQueue.Enqueue(item);

                this.workItemEvent.Set();
                return item;
            }
        }

		/// <summary>
        /// Enqueues a new work item to this dispatcher by wrapping the specified method call.
		/// </summary>
		/// <param name="work">The callback method to be dispatched.</param>
		/// <param name="callback">The method called after the dispatched <paramref name="work"/> completes asynchronously.</param>
        /// <returns>
        /// If the enqueueing is successful, returns an <see cref="IAsyncResult"/>,
        /// otherwise returns the null, if this object is disposed.
        /// </returns>
        /// <remarks>
        /// This method is thread safe.
        /// </remarks>
        public IAsyncResult EnqueueWorkItem(Func<object> work, AsyncCallback callback = null,
                                            bool isAwaitable = false, [CallerMemberName]string description = "")
        {
            var asyncResult = CreateWorkItem(work, callback, isAwaitable, description);
            return EnqueueWorkItem(asyncResult);
        }


        /// <summary>
        /// Enqueues a work item to this dispatcher by wrapping the specified method call.
        /// </summary>
        /// <param name="work">The callback method to be dispatched.</param>
        /// <param name="callback">The method called after the dispatched <paramref name="work"/> completes asynchronously.</param>
        /// <returns>
        /// If the enqueueing is successful, returns an <see cref="IAsyncResult"/>,
        /// otherwise returns the null, if this object is disposed.
        /// </returns>
        /// <remarks>
        /// This method is thread safe.
        /// </remarks>
        public IAsyncResult EnqueueWorkItem(Action work, AsyncCallback callback = null,
                                            bool discardPreviousItem = false, [CallerMemberName]string description = "")
        {
            return EnqueueWorkItem(WrapInFunc(work), callback, discardPreviousItem, description);
        }

        /// <summary>
        /// Clears the dispatch queue and then enqueues new work on this dispatcher by wrapping the specified method call.
        /// </summary>
        public IAsyncResult EnqueueWorkItemAfterClear(Action work, AsyncCallback callback = null, [CallerMemberName]string description = "")
        {
            lock (this.workItemQueueLock)
            {
                if (this.disposed)
                {
                    return null;
                }

                // The item is created inside the lock, but SynchronizationContext.Current is still
                // the caller's context, because creation happens on the calling thread.
                var item = CreateWorkItem(WrapInFunc(work), callback, description: description);

                // Items that were discarded are signalled as completed, so blocked DoWorkItem
                // callers return instead of hanging. Their work and callbacks never run.
                var pendingShutdown = false;
                foreach (var inboundItem in this.workItemQueue)
                {
                    if (inboundItem == this.shutdownWorkItem)
                    {
                        pendingShutdown = true;
                        continue;
                    }

                    inboundItem.SetCompletedEvent();
                }

                this.log.Debug("Clearing dispatcher queue for '{0}'", this.workerThread.Name);
                this.workItemQueue.Clear();

                if (pendingShutdown)
                {
                    this.workItemQueue.Enqueue(this.shutdownWorkItem);
                }

                this.workItemQueue.Enqueue(item);

                this.workItemEvent.Set();

                return item;
            }
        }

        /// <summary>
        /// Creates a new <see cref="WorkItem"/> wrapping the specified method.
        /// </summary>
        public static WorkItem CreateWorkItem(Func<object> work, AsyncCallback callback = null,
                                              bool isAwaitable = false, string description = "")
        {
            // The context is captured on the enqueueing thread. The completion callback is later
            // posted back to it rather than run on the dispatcher thread.
            return new WorkItem(work, callback, SynchronizationContext.Current, isAwaitable, description);
        }


        /// <summary>
        /// Creates a new <see cref="WorkItem"/> wrapping the specified method.
        /// </summary>
        public static WorkItem CreateWorkItem(Action work, AsyncCallback callback = null,
                                              bool discardPreviousItem = false, string description = "")
        {
            return CreateWorkItem(WrapInFunc(work), callback, discardPreviousItem, description);
        }


        /// <summary>
        /// Ends a given work item by returning typed result or rethrowing encapsulated exception.
        /// </summary>
        public static T EndWorkItem<T>(IAsyncResult ar)
        {
            // A null or foreign IAsyncResult yields default(T) instead of throwing. This includes
            // the null returned after dispose.
            var wr = ar as WorkItem;
            if (wr == null)
            {
                return default(T);
            }

            // Check for errors
            if (wr.Error != null)
            {
                // MediaStreamException is rethrown as is. Any other error is wrapped, so callers
                // only need to catch MediaStreamException. In these error paths the item is not
                // disposed.
                if (wr.Error is MediaStreamException)
                {
                    throw wr.Error;
                }
                else
                {
                    throw new MediaStreamException("Exception in EndWorkItem", wr.Error);
                }
            }

            // The cast throws InvalidCastException when the stored result is not a T. A null
            // result, such as from a wrapped Action or an abandoned item, becomes default(T).
            var result = wr.Result != null ? (T)wr.Result : default(T);

            wr.Dispose();
            
            return result;
        }


        /// <summary>
        /// Performs a given action in this dispatcher and block caller until the operation has completed.
        /// </summary>
        /// <remarks>
        /// DoWorkItem must be called on a thread different from the one managed by this dispatcher
        /// to avoid deadlock.
        /// </remarks>
        /// <param name="work">The action to perform in the dispatcher thread.</param>
        public void DoWorkItem(Action work, [CallerMemberName]string description = "")
        {
            var asyncResult = this.EnqueueWorkItem(WrapInFunc(work), isAwaitable: true, description: description);
            // Disposing through "as" is a no-op when enqueueing returned null after shutdown, and
            // workDone is then null, not false.
            using (asyncResult as WorkItem)
            {
                // After 60000 ms a possible deadlock is logged, then the wait continues without
                // limit. A call made from the dispatcher thread itself would wait forever here.
                var workDone = asyncResult?.AsyncWaitHandle.WaitOne(this.workItemTimeoutMs, true);

                if (workDone == false)
                {
                    this.ReportAssumedDeadlock(description);
                    asyncResult.AsyncWaitHandle.WaitOne(Timeout.Infinite, true);
                    Log.Warn("Recovered from assumed deadlock");
                }
            }
        }


        /// <summary>
        /// Performs a given work item in this dispatcher and block caller until the operation has completed.
        /// </summary>
        /// <typeparam name="T">Type of the value returned by the work item.</typeparam>
        /// <remarks>
        /// DoWorkItem must be called on a thread different from the one managed by this dispatcher
        /// to avoid deadlock.
        /// </remarks>
        /// <param name="work">The work item to call.</param>
        /// <returns>The value returned by <paramref name="work"/>.</returns>
        public T DoWorkItem<T>(Func<object> work, [CallerMemberName]string description = "")
        {
            var asyncResult = this.EnqueueWorkItem(work, isAwaitable: true, description: description);
            // This overload does not dispose the item explicitly. EndWorkItem disposes it on
            // success only.
            var waitResult = asyncResult?.AsyncWaitHandle.WaitOne(this.workItemTimeoutMs, true);

            if (waitResult == false)
            {
                this.ReportAssumedDeadlock(description);
                asyncResult.AsyncWaitHandle.WaitOne(Timeout.Infinite, true);
                Log.Warn("Recovered from assumed deadlock");
            }

            return EndWorkItem<T>(asyncResult);
        }


        /// <summary>
        /// Sets the <see cref="DirectShowBridge"/> object associated with this dispatcher.
        /// </summary>
        /// <param name="value">The <see cref="DirectShowBridge"/> object associated with this dispatcher</param>
        public void SetDirectShowGraphManager(DirectShowBridge value)
        {
            lock (this.directShowLock)
            {
                this.directShowBridge = value;
            }
        }
        
        #endregion

        #region Private methods

        /// <summary>
        /// This method is the main method invoked by the worker thread that runs for the lifetime of this dispatcher.
        /// </summary>
        private void DispatchWorker()
        {
            // The flag is written only by the Dispose work item, which runs on this thread. The
            // loop ends right after the PerformWorkItems pass that ran it.
            while (!disposed)
            {
                // DirectShow events are processed in the same thread directshow was
                // initialized with. So when there's pending directshow event, we process it
                // after that we process pending work items(if there's any) and go back to waiting
                // for directshow event at the top
                if (!this.PumpDirectShowEvents())
                {
                    // Without a bridge, the worker sleeps on the event for at most one second,
                    // then drains the queue anyway. Work enqueued while the event is being
                    // disposed is still picked up.
                    workItemEvent.WaitOne(1000, true);
                }

                this.PerformWorkItems();
            }

            this.log.Debug("DirectShow dispatcher thread ran to completion.");
        }


        /// <summary>
        /// Pumps all available DirectShow events.
        /// </summary>
        private bool PumpDirectShowEvents()
        {
            // The bridge lock is held for the whole blocking wait. SetDirectShowGraphManager
            // therefore waits until an event or a new work item ends the wait.
            lock (this.directShowLock)
            {
                if (this.directShowBridge != null)
                {
                    var reference = false;
                    // The native handle of workItemEvent is passed out to DirectShow, so its
                    // reference count is raised first. If Dispose closes the event concurrently,
                    // the handle stays valid until DangerousRelease. If the count cannot be
                    // raised, the method reports that no bridge was pumped and the worker falls
                    // back to a plain timed wait.
                    workItemEvent.SafeWaitHandle.DangerousAddRef(ref reference);

                    if (!reference)
                    {
                        Log.Error("Failed to increment reference count on workItemEvents wait handle");
                        return false;
                    }

                    var workItemWaitHandle = workItemEvent.SafeWaitHandle.DangerousGetHandle();

                    // WaitForEvents is given the work-item event's native handle so that
                    // enqueueing work wakes this wait. A return of 0x102 means the wait timed out,
                    // which is when the periodic callback runs, so while a bridge is set it fires
                    // only during idle timeouts.
                    while (this.directShowBridge.WaitForEvents(workItemWaitHandle) == 0x102)
                    {
                        periodicCallback();
                    }

                    workItemEvent.SafeWaitHandle.DangerousRelease();

                    this.directShowBridge.PumpPendingEvents();

                    return true;
                }

                return false;
            }
        }


        /// <summary>
        /// This method performs all pending work items that come in via dispatch.
        /// </summary>
        private void PerformWorkItems()
        {
            while (true)
            {
                WorkItem item = null;
                lock (this.workItemQueueLock)
                {
                    if (!this.workItemQueue.Any())
                    {
                        break;
                    }

                    item = this.workItemQueue.Dequeue();
                    // The current item is recorded only so that a deadlock report can name what
                    // the worker is busy with.
                    currentWorkItem = item;
                }

                lock (this.directShowLock)
                {
                    if (this.directShowBridge != null)
                    {
                        // Pending graph events are flushed before every item, so an item sees the
                        // graph state up to date even when several items run back to back.
                        this.directShowBridge.PumpPendingEvents();
                        this.periodicCallback();
                    }
                }

                try
                {
                    this.log.Trace("Performing work item: {0}", item.Description);
                    item.Result = item.Work.Invoke();
                    this.log.Trace("{0} done", item.Description);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    // If the target method threw log the exception, store
                    // it into the work item so Begin/EndWorkItem won't block
                    this.log.Warn("Invoked method {0} threw an exception. {1}", item.Description, e);
                    item.Error = e;
                }

                // Waiters are released before the callback is scheduled. A callback may run after
                // DoWorkItem has already returned.
                item.SetCompletedEvent();
                currentWorkItem = null;

                if (item.Callback != null)
                {
                    if (item.CallingContext != null)
                    {
                        item.CallingContext.Post(this.PostItemCallback, item);
                    }
                    else
                    {
                        // Without a captured context, the callback runs on the thread pool so a
                        // slow callback cannot stall the dispatcher.
                        Task.Run(() => PostItemCallback(item)).FailOnFaulted();
                    }
                }
            }
        }

        private void ReportAssumedDeadlock(string description)
        {
            // The queue count is read without the queue lock, so it is only approximate.
            Log.Warn("Potential deadlock discovered on '{0}' when waiting for: '{1}' Dispatcher currently processing: '{2}' queue size: {3}", 
                     this.workerThread.Name, description, this.currentWorkItem?.Description ?? "None", this.workItemQueue.Count);
        }

        private void PostItemCallback(object state)
        {
            var item = (WorkItem)state;
            try
            {
                // Callback exceptions are logged and swallowed, because there is no caller to
                // receive them on a posted context or a pool thread.
                item.Callback(item);
            }
            catch (Exception e)
            {
                this.log.Error("Exception caught: {0}", e);
            }
        }


        private static Func<object> WrapInFunc(Action action)
        {
            return () =>
            {
                action();
                return null;
            };
        }
        #endregion
    }
}
