namespace Tests.MediaEngine
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using MediaEngine_Intermediate_DirectShow;
    using Telvonex.MediaEngine.Streaming.Data;
    using Xunit;

    /// <summary>
    /// The engine's bridge to the native graph, driven the way the stream's graph thread drives it:
    /// control calls, then WaitForEvents and PumpPendingEvents to deliver the graph's events. The
    /// stream classes above it (MediaStream, its AsyncDispatcher, StreamController) do not run
    /// here: the dispatcher's thread is an STA thread, which only Windows has, and a stream opens
    /// from a StreamConfiguration, which holds WPF types.
    /// </summary>
    public class GraphControlTests : IDisposable
    {
        private const uint WaitTimeout = 0x102;

        private readonly List<(int Code, int Param1)> graphEvents = new List<(int, int)>();
        private readonly AutoResetEvent workItemEvent = new AutoResetEvent(false);
        private readonly DirectShowBridge bridge;

        public GraphControlTests()
        {
            this.bridge = new DirectShowBridge((code, param1, param2) => this.graphEvents.Add((code, param1)));
        }

        public void Dispose()
        {
            this.bridge.Dispose();
            this.workItemEvent.Dispose();
        }

        [Fact]
        public void PlayPauseAndDigitalZoomReachTheGraphAndItsStateChangesComeBackAsEvents()
        {
            Assert.True(this.bridge.Run());
            Assert.True(this.bridge.Pause());
            this.bridge.SetZoom(320, 180, 2.5, true);

            Assert.NotEqual(WaitTimeout, this.bridge.WaitForEvents(this.workItemEvent.SafeWaitHandle.DangerousGetHandle()));
            this.bridge.PumpPendingEvents();

            Assert.Equal(
                new[] { ((int)GraphEventCode.StateChange, (int)FilterGraphState.Running), ((int)GraphEventCode.StateChange, (int)FilterGraphState.Paused) },
                this.graphEvents);
            Assert.Equal((int)FilterGraphState.Paused, this.bridge.GetState());
            Assert.Equal(2.5, this.bridge.GetZoomLevel());
        }

        [Fact]
        public void AFailedGraphCallLeavesItsErrorForTheStreamToReport()
        {
            Assert.True(this.bridge.Run());
            Assert.False(this.bridge.Step(1));

            var error = this.bridge.GetLastError();
            Assert.False(string.IsNullOrEmpty(error.Message));
            Assert.NotEqual(0, error.HResult);
            Assert.Equal(error.HResult, error.Exception.HResult);
        }
    }
}
