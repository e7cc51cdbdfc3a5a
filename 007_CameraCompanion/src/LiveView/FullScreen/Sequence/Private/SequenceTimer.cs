/*
 * Runs an action repeatedly, waiting the configured number of seconds before each run, until Stop
 * is called. The duration is read again on every cycle, so a changed setting applies from the next
 * wait.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.LiveView.FullScreen.Sequence.Private
{
    class SequenceTimer : ISequenceTimer
    {
        private readonly ISequenceItemDurationSetting sequenceItemDurationSetting;
        private readonly Action timerAction;
        private bool isStarted;
        private CancellationTokenSource cts;

        public SequenceTimer(ISequenceItemDurationSetting sequenceItemDurationSetting, Action timerAction)
        {
            this.sequenceItemDurationSetting = sequenceItemDurationSetting;
            this.timerAction = timerAction;
        }

        public void Start()
        {
            RunAsync().FailOnFaulted();
        }

        public void Stop()
        {
            if (isStarted)
            {
                isStarted = false;
                // Cancelling ends the current wait early; the continuation skips timerAction for a
                // cancelled delay and the loop exits because its own token is cancelled.
                cts.Cancel();
            }            
        }

        private async Task RunAsync()
        {
            isStarted = true;
            // Each run gets its own token source, so Stop cancels the most recently started run.
            var runCts = new CancellationTokenSource();
            cts = runCts;
            do
            {
                // Awaiting the continuation rather than the delay means a cancelled wait does not
                // throw here. For example, with 5 seconds the action runs about every 5 seconds
                // plus its own run time, because the next wait starts only after the action
                // returns.
                await Task.Delay(TimeSpan.FromSeconds(sequenceItemDurationSetting.Value), runCts.Token)
                    .ContinueWith(x =>
                    {
                        if (!x.IsCanceled)
                        {
                            timerAction();
                        }
                    });
            } while (!runCts.IsCancellationRequested);

            runCts.Dispose();
        }
    }
}
