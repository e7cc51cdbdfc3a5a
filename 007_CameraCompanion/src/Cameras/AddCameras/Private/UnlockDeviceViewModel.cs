/*
 * Drives the unlock dialog, where the user enters a password and applies it to either one device
 * or all locked devices. Unlocking starts one contact attempt per device without waiting, then
 * closes the dialog at once. Each attempt that ends with status Ok later sets its device's
 * selection on the UI thread from the supplied callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.Cameras.AddCameras.Items;

namespace CameraCompanion.Cameras.AddCameras.Private
{
    internal sealed class UnlockDeviceViewModel : ViewModelBase, IUnlockDeviceViewModel
    {
        private readonly Action closeCallback;
        private readonly IImmutableList<IItemViewModel> allDevices;
        private readonly IDispatcherService dispatcherService;
        private readonly Func<bool> shouldSelectCallback;

        public UnlockDeviceViewModel(UnlockDeviceViewModelParameters parameters, IDispatcherService dispatcherService)
        {
            this.dispatcherService = dispatcherService;

            closeCallback = parameters.CloseCallback;
            allDevices = parameters.AllLockedDevices;
            shouldSelectCallback = parameters.ShouldSelectCallback;

            this.DeviceToUnlock = parameters.DeviceToUnlock;
            // The password is tried on all locked devices unless the user turns this off.
            this.TryPasswordOnAll = true;
            
            // Unlocking is allowed only while the password is neither null nor empty.
            UnlockDeviceCommand = new RelayCommand(ExecuteUnlockDevice, () => !string.IsNullOrEmpty(Password));
            CloseEnterPasswordCommand = new RelayCommand(closeCallback);
        }
        
        public RelayCommand UnlockDeviceCommand { get; }

        public RelayCommand CloseEnterPasswordCommand { get; }

        public bool TryPasswordOnAll
        {
            get => Get<bool>("TryPasswordOnAll");
            set => Set(value, "TryPasswordOnAll");
        }

        public string Password
        {
            get => Get<string>("Password");
            set => Set(value, "Password");
        }

        public IItemViewModel DeviceToUnlock
        {
            get => Get<IItemViewModel>("DeviceToUnlock");
            set => Set(value, "DeviceToUnlock");
        }
        
        private void ExecuteUnlockDevice()
        {
            var devices = new List<IItemViewModel>();
            if (TryPasswordOnAll)
            {
                devices.AddRange(allDevices);
            }
            else
            {
                devices.Add(DeviceToUnlock);
            }
                    
            foreach (var device in devices)
            {
                // No attempt is awaited; each is handed to FailOnFaulted, so one failure doesn't
                // stop the loop. With CancellationToken.None the attempts can't be cancelled.
                ContactDeviceAsync(device, CancellationToken.None).FailOnFaulted();
            }

            // The dialog closes as soon as the attempts have started, before any of them finishes.
            closeCallback();
        }

        private async Task ContactDeviceAsync(IItemViewModel itemViewModel, CancellationToken ct)
        {
            await itemViewModel.ContactDeviceAsync(ct, Password);
            if (itemViewModel.Status == DeviceItemStatus.Ok)
            {
                // shouldSelectCallback is asked separately for each device as it succeeds, on the
                // UI thread. Devices that end with any status other than Ok keep their selection
                // unchanged.
                dispatcherService.BeginDispatchOnUIThread(() => itemViewModel.IsSelected = shouldSelectCallback());
            }
        }
    }
}
