using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.Serialization;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Common.Testing
{
    /// <summary>
    /// This class is used to assert if events are happening.
    /// </summary>
    /// <typeparam name="T">The type of the event</typeparam>
    public class EventAsserter<T> : IDisposable where T : EventArgs
    {
        /// <summary>
        /// How long to wait before logging a warning. The total wait limits must exceed it.
        /// </summary>
        private static readonly TimeSpan DefaultWarnTimeLimit = TimeSpan.FromMilliseconds(100.0);

        private readonly object syncRoot = new();
        /// <summary>
        /// Counts events received but not yet consumed by Wait, so events that arrive before Wait
        /// are not lost.
        /// </summary>
        private readonly Semaphore semaphore = new(0, int.MaxValue);
        private readonly Queue<T> eventArgsQueue;
        private readonly Queue<object> senderQueue;

        private T receivedEventArgs;
        private object receivedSender;
        private bool isDisposed;

        /// <summary>
        /// Constructor.
        /// </summary>
        public EventAsserter()
        {
            this.eventArgsQueue = new Queue<T>();
            this.senderQueue = new Queue<object>();
            this.receivedEventArgs = null;
            this.IsExpectingEvent = true;
            this.receivedSender = null;
        }

        /// <summary>
        /// True if expecting an event.
        /// </summary>
        public bool IsExpectingEvent { get; set; }

        /// <summary>
        /// Getter with the latest received event argument.
        /// </summary>
        public T ReceivedEventArgs
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.receivedEventArgs;
                }
            }
        }

        /// <summary>
        /// Getter with the sender object of the latest received event argument.
        /// </summary>
        public object ReceivedSender
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.receivedSender;
                }
            }
        }


        /// <summary>
        /// Getter for a <see cref="EventHandler{T}"/> to subscribe to events.
        /// </summary>
        public EventHandler<T> Handler => this.EventHandlerImplementation;

        /// <summary>
        /// Block the calling thread until an event or timeout occurs.
        /// </summary>
        public void Wait()
        {
            this.Wait(TimeSpan.FromMinutes(1.0));
        }

        /// <summary>
        /// Block the calling thread until an event or timeout occurs.
        /// Time limit, total execution time until timeout. After this time the calling thread will be revived.
        /// </summary>
        /// <param name="timeLimit">Limit time to wait for event.</param>
        public void Wait(TimeSpan timeLimit)
        {
            // Must be strictly greater, so the remaining wait after the warning, timeLimit -
            // warnTimeLimit, is positive.
            Parameter.Requires(timeLimit > DefaultWarnTimeLimit);

            this.Wait(timeLimit, DefaultWarnTimeLimit);
        }

        /// <summary>
        /// Block the calling thread until an event or timeout occurs.
        /// Time limit, total execution time until timeout. After this time the calling thread will be revived.
        /// </summary>
        /// <param name="timeLimit">Limit time to wait for event.</param>
        /// <param name="warnTimeLimit">Limit when to warn if the time limit overstep</param>
        public void Wait(TimeSpan timeLimit, TimeSpan warnTimeLimit)
        {
            Log.Debug("Wait begin");

            // First waits only up to the warning limit. A slow event is logged, but it is still
            // accepted until timeLimit.
            if (this.semaphore.WaitOne(warnTimeLimit, false))
            {
                lock (this.syncRoot)
                {
                    // Each successful wait consumes exactly one queued event, keeping the two
                    // queues in step with the semaphore count.
                    this.receivedEventArgs = this.eventArgsQueue.Dequeue();
                    this.receivedSender = this.senderQueue.Dequeue();
                }

                return;
            }
            // Warning, we reached the point where we had expetec the event, but no event reached us.
            Log.Warn(
                "Wait operation exceeded warn time limit {0} ms.",
                warnTimeLimit.TotalMilliseconds);

            // The total wait is timeLimit. For example, 1000 ms with the default gives a 100 ms
            // wait, then a further 900 ms.
            if (!this.semaphore.WaitOne(timeLimit - warnTimeLimit, false))
            {
                throw new EventAsserterException("Timeout while waiting for event.");
            }

            lock (this.syncRoot)
            {
                this.receivedEventArgs = this.eventArgsQueue.Dequeue();
                this.receivedSender = this.senderQueue.Dequeue();
            }

            Log.Debug("Wait end");
        }

        /// <summary>
        /// Check if there is a received event that exceeds the <paramref name="time"/>.
        /// </summary>
        /// <param name="time">Time to allow, within this time limit the receivement of a event will not be viewed as an failure of test.</param>
        public void NotExpected(TimeSpan time)
        {
            Log.Debug("NotExpected begin");

            // A success here takes the event off the semaphore but leaves it in the queues, so a
            // later Wait will return the older event first.
            if (this.semaphore.WaitOne(time, false))
            {
                throw new EventAsserterException("A non expected event revived.");
            }

            Log.Debug("NotExpected end");
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void EventHandlerImplementation(object sender, T e)
        {
            // The exception is thrown inside the raising code's thread, not the test's, when the
            // event is raised while unexpected.
            if (!this.IsExpectingEvent)
            {
                throw new EventAsserterException("Received event when not expecting one.");
            }

            Log.Debug("Event received");

            lock (this.syncRoot)
            {
                // Both queues are filled under one lock so that each sender stays paired with its
                // event arguments.
                this.eventArgsQueue.Enqueue(e);
                this.senderQueue.Enqueue(sender);
            }

            // Released after the enqueue, so a woken Wait always finds the pair it is owed.
            this.semaphore.Release();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    // Events raised after disposal make Release throw ObjectDisposedException in
                    // the raising code.
                    this.semaphore.Close();
                }

                this.isDisposed = true;
            }
        }

        [Serializable]
        private class EventAsserterException : Exception
        {
            public EventAsserterException(string message)
                : base(message)
            {
            }

            protected EventAsserterException(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }
        }
    }

    /// <summary>
    /// This class is used to set up a expection that a any event will be triggered some time in the future.
    /// </summary>
    /// <typeparam name="T">The type of event to except.</typeparam>
    public class CustomEventAsserter<T> : EventAsserter<T> where T : EventArgs
    {
        /// <summary>
        /// Custom delegate to use as an event handler to 
        /// </summary>
        /// <param name="sender">Sender of the message</param>
        /// <param name="e">Arguments to be compared.</param>
        public void Handler(object sender, T e)
        {
            // A method-group target that has the same effect as subscribing with the Handler
            // property.
            this.EventHandlerImplementation(sender, e);
        }
    }
}
