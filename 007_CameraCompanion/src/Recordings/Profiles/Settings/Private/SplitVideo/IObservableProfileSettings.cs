/*
 * A source of ProfileData values that observers subscribe to through the standard IObservable
 * contract.
 */
using System;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.SplitVideo
{
    internal interface IObservableProfileSettings : IObservable<ProfileData>
    {
        IDisposable Subscribe(IObserver<ProfileData> observer);
    }
}
