// Stand-in for the maker's Telvonex.Core library (not part of this commit): runs tasks on a fixed
// set of single-threaded-apartment threads, for COM objects that must stay in one apartment.
namespace Telvonex.Core.Threading
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    public sealed class StaTaskScheduler : TaskScheduler
    {
        private readonly BlockingCollection<Task> tasks = new BlockingCollection<Task>();
        private readonly List<Thread> threads;

        public StaTaskScheduler(int numberOfThreads)
        {
            if (numberOfThreads < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(numberOfThreads));
            }

            this.threads = Enumerable.Range(0, numberOfThreads).Select(_ => this.StartThread()).ToList();
        }

        public override int MaximumConcurrencyLevel => this.threads.Count;

        protected override void QueueTask(Task task) => this.tasks.Add(task);

        protected override IEnumerable<Task> GetScheduledTasks() => this.tasks.ToArray();

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) =>
            this.threads.Contains(Thread.CurrentThread) && this.TryExecuteTask(task);

        private Thread StartThread()
        {
            var thread = new Thread(() =>
            {
                foreach (Task task in this.tasks.GetConsumingEnumerable())
                {
                    this.TryExecuteTask(task);
                }
            })
            {
                IsBackground = true,
            };

            if (OperatingSystem.IsWindows())
            {
                thread.SetApartmentState(ApartmentState.STA);
            }

            thread.Start();
            return thread;
        }
    }
}
