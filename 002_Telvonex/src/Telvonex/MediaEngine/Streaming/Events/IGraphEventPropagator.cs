using Telvonex.MediaEngine.Streaming.Data;
using System;

namespace Telvonex.MediaEngine.Streaming.Events
{
    /// <summary>
    /// Contracts for the <see cref="MediaEvents.GraphEventPropagator"/>
    /// </summary>
    internal interface IGraphEventPropagator
    {
        /// <summary>
        /// The <see cref="Action"/> property that channels buffer change events
        /// </summary>
        Action<Boolean> OnBufferingChanged { get; }

        /// <summary>
        /// The <see cref="Action"/> property that channels graph error events
        /// </summary>
        Action<GraphEventCode, Int32> OnGraphError { get; }

        /// <summary>
        /// The <see cref="Action"/> property that channels end-of-media events
        /// </summary>
        Action OnMediaEnded { get; }

        /// <summary>
        /// The <see cref="Action"/> property that channels media quality report events
        /// </summary>
        Action OnQualityChanged { get; }

        /// <summary>
        /// The <see cref="Action"/> property that channels source filter reconnection error events
        /// </summary>
        Action OnSourceFilterReconnectionFailed { get; }

        /// <summary>
        /// The <see cref="Action"/> property that channels device reinitialization error events
        /// </summary>
        Action OnDeviceReinitializationFailed { get; }

        /// <summary>
        /// The <see cref="Action"/> property that channels graph state events
        /// </summary>
        Action<FilterGraphState> OnGraphStateChanged { get; }

        /// <summary>
        /// The <see cref="Action"/> property that channels stepping events
        /// </summary>
        Action<Boolean> OnStepCompleted { get; }

        /// <summary>
        /// Triggers a graph event
        /// </summary>
        /// <param name="eventCode">The generated event</param>
        /// <param name="param1">1st argument of the event</param>
        /// <param name="param2">2nd argument of the event</param>
        void GraphEvent(Int32 eventCode, Int32 param1, Int32 param2);
    }
}
