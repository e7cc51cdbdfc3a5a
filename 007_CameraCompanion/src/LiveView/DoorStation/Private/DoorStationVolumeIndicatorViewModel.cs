/*
 * Gives the shared volume indicator view model the door station's own volume and mute settings,
 * and passes the volume update action to the base class unchanged.
 */
#region Namespaces

namespace CameraCompanion.LiveView.DoorStation.Private
{
    using System;
    using CameraCompanion.LiveView.DoorStation;
    using CameraCompanion.Media.Audio.Volume;

    #endregion

    internal class DoorStationVolumeIndicatorViewModel : VolumeIndicatorControlViewModel, IDoorStationVolumeIndicatorViewModel
    {
        public DoorStationVolumeIndicatorViewModel(Action<int> updateVolumeAction, IDoorStationVolumeSetting volumeSetting, IDoorStationMuteSetting muteSetting) : base(updateVolumeAction, volumeSetting, muteSetting)
        {
        }
    }
}
