/*
 * Bundles what UnlockDeviceViewModel needs from whoever opens it: the device the dialog was opened
 * for, all locked devices the password can be tried on, a callback that closes the dialog, and a
 * callback that decides whether a newly unlocked device is selected. No argument is checked.
 */
using System;
using System.Collections.Immutable;
using CameraCompanion.Cameras.AddCameras.Items;

namespace CameraCompanion.Cameras.AddCameras.Private
{
    internal sealed class UnlockDeviceViewModelParameters
    {
        public UnlockDeviceViewModelParameters(IItemViewModel deviceToUnlock, IImmutableList<IItemViewModel> allLockedDevices, Action closeCallback, Func<bool> shouldSelectCallback)
        {
            this.DeviceToUnlock = deviceToUnlock;
            this.AllLockedDevices = allLockedDevices;
            this.CloseCallback = closeCallback;
            this.ShouldSelectCallback = shouldSelectCallback;
        }

        public IItemViewModel DeviceToUnlock { get; }

        public IImmutableList<IItemViewModel> AllLockedDevices { get; }

        public Action CloseCallback { get; }

        public Func<bool> ShouldSelectCallback { get; }
    }
}
