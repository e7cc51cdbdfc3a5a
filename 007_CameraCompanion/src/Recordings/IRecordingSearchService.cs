/*
 * Declares a single-instance search over a time interval. Search returns void, and the
 * SearchStarted event tells listeners when a search begins.
 */
using System;
using System.Threading;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Recordings.Timeline;

namespace CameraCompanion.Recordings
{
    [SingleInstance]
    public interface IRecordingSearchService
    {
        event EventHandler<SearchStartedEventArgs> SearchStarted;
        void Search(DateTimeInterval searchInterval, CancellationToken ct);
    }
}
