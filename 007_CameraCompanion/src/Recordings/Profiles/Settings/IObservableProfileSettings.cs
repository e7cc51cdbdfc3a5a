using System;
using CameraCompanion.Recordings.Profiles.Settings.Private.SplitVideo;

namespace CameraCompanion.Recordings.Profiles.Settings
{
    internal interface IObservableProfileSettings : IObservable<ProfileData>
    {
    }
}
