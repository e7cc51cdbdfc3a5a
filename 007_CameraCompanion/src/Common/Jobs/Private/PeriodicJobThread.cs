/*
 * Runs an asynchronous job over and over on a thread-pool task, with a fixed pause between runs,
 * until it is stopped. Start and Stop share the running flag and the cancellation source under one
 * lock. A second Start while running is ignored, and Stop without a Start does nothing. After
 * Stop, a new Start creates a fresh source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.Common.Delay;

namespace CameraCompanion.Common.Jobs.Private
{
    internal class PeriodicJobThread : IPeriodicJobThread
    {
        private readonly IDelayService delayService;
        private readonly object locker = new object();

        private CancellationTokenSource cts;
        private bool running;
        private Task task;

        public PeriodicJobThread(IDelayService delayService)
        {
            this.delayService = delayService;
        }

        public void Start(TimeSpan timeBetweenPolls, Func<CancellationToken, Task> action)
        {
            CancellationToken ct;

            lock (locker)
            {
                // An ignored Start keeps the interval and action of the job that is already
                // running.
                if (running)
                {
                    return;
                }

                running = true;
                cts = new CancellationTokenSource();
                ct = cts.Token;
            }

            task = Task.Run(() => RunJobAsync(timeBetweenPolls, action, ct));
            task.FailOnFaulted();
        }

        public void Stop()
        {
            lock (locker)
            {
                if (!running)
                {
                    return;
                }

                running = false;
                cts.Cancel();
                // Waits for the loop to end before disposing the source, so the source is not
                // disposed while the loop still uses its token.
                task.Wait();
                cts.Dispose();
            }
        }

        private async Task RunJobAsync(TimeSpan timeBetweenPolls, Func<CancellationToken, Task> action, CancellationToken ct)
        {
            try
            {
                while (!ct.IsCancellationRequested)
                {
                    // The action runs first, with no initial pause, and the pause follows it. An
                    // exception other than cancellation leaves the loop and faults the task.
                    await action(ct);
                    await delayService.WaitAsync(timeBetweenPolls, ct);
                }
            }
            catch (OperationCanceledException)
            {
                Log.Debug("The periodic job was canceled.");
            }
        }
    }
}
