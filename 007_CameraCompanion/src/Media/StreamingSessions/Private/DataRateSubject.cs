using System;
using System.Reactive.Subjects;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Media.StreamingSessions.Private
{
    /// <summary>
    /// One shared instance passes the data rates the videos measure on to those that show them.
    /// </summary>
    [SingleInstance]
    internal class DataRateSubject : IDataRateObserver, IObservableDataRate
    {
        private readonly Subject<VideoDataRate> dataRates = new Subject<VideoDataRate>();

        public void OnNext(VideoDataRate value)
        {
            this.dataRates.OnNext(value);
        }

        public void OnError(Exception error)
        {
            this.dataRates.OnError(error);
        }

        public void OnCompleted()
        {
            this.dataRates.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<VideoDataRate> observer)
        {
            return this.dataRates.Subscribe(observer);
        }
    }
}
