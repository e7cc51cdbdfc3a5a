/*
 * Single shared relay of ProfileData from publishers to preview subscribers. After OnError or
 * OnCompleted the inner subject is replaced. Current subscribers receive the terminal
 * notification, while later OnNext and Subscribe calls go to a fresh subject that carries none of
 * the earlier subscribers.
 */
using System;
using System.Reactive.Subjects;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.SplitVideo
{
    [SingleInstance]
    internal class ProfileSettingsSubject : IProfileSettingsObserver, IObservableProfileSettings
    {
        private Subject<ProfileData> profileDataSubject = new Subject<ProfileData>();

        public void OnNext(ProfileData value)
        {
            profileDataSubject.OnNext(value);
        }

        public void OnError(Exception error)
        {
            profileDataSubject.OnError(error);

            profileDataSubject = new Subject<ProfileData>();
        }

        public void OnCompleted()
        {
            profileDataSubject.OnCompleted();

            profileDataSubject = new Subject<ProfileData>();
        }

        public IDisposable Subscribe(IObserver<ProfileData> observer)
        {
            return profileDataSubject.Subscribe(observer);
        }

        public void Dispose()
        {
            profileDataSubject.Dispose();
        }
    }
}
