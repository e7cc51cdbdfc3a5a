/*
 * View model for one SD card slot that holds a camera. It shows the camera's name and disk. It
 * also offers, as switch targets, the cameras with the same serial that sit on a different disk,
 * each wrapped by switchableProvider with a command that calls Switch. The switch list is built on
 * load and rebuilt on each AssociationsChanged event until unload, so OnLoaded and OnUnloaded must
 * be paired.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Name;
using CameraCompanion.Properties;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal class SDCardCameraViewModel : ViewModelBase, ISDCardCameraViewModel
    {
        private readonly Camera camera;
        private readonly INameService nameService;
        private readonly IEnumerable<Camera> camerasSameSerial;
        private readonly ICameraToDiskAssociationsManager cameraToDiskAssociationsManager;
        private readonly Func<string, RelayCommand, ISwitchableCameraViewModel> switchableProvider;

        public SDCardCameraViewModel(
             Camera camera,
             IEnumerable<Camera> camerasSameSerial,
             INameService nameService,
             ICameraToDiskAssociationsManager cameraToDiskAssociationsManager,
             Func<string, RelayCommand, ISwitchableCameraViewModel> switchableProvider)
        {
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNull(camerasSameSerial);
            // At least one camera with the same serial must be given; an empty sequence is
            // rejected here.
            Parameter.Requires(camerasSameSerial.Any());

            this.camera = camera;
            this.nameService = nameService;
            this.camerasSameSerial = camerasSameSerial;
            this.cameraToDiskAssociationsManager = cameraToDiskAssociationsManager;
            this.switchableProvider = switchableProvider;
            SwitchableCameras = new ObservableCollection<ISwitchableCameraViewModel>();
            // DiskId and CameraName are read once here and are not refreshed when associations
            // change; SDCardControlViewModel replaces the whole slot instead.
            DiskId = cameraToDiskAssociationsManager.GetAssociatedDisk(camera.Id);
            CameraName = nameService.GetNameOrEmpty(camera.Id);
        }

        public string CameraName { get; }

        public ObservableCollection<ISwitchableCameraViewModel> SwitchableCameras { get; }

        /// <summary>
        /// Computed from the collection, so bindings only see a new value through the
        /// NotifyAllPropertiesChanged call at the end of a rebuild.
        /// </summary>
        public bool HasSwitchableCameras => SwitchableCameras.Any();

        public CameraId CameraId => camera.Id;

        public string DiskId { get; }

        public bool IsInsertionAllowed
        {
            get => Get<bool>();
            set => Set(value);
        }

        public void AssociateCamera(CameraId newCameraId)
        {
            // Uses the same Switch call as the per-camera commands built in AddSwitchableCameras.
            cameraToDiskAssociationsManager.Switch(CameraId, newCameraId);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            AddSwitchableCameras();
            cameraToDiskAssociationsManager.AssociationsChanged += HandleAssociationsChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            cameraToDiskAssociationsManager.AssociationsChanged -= HandleAssociationsChanged;
        }

        private void HandleAssociationsChanged(object sender, EventArgs e)
        {
            AddSwitchableCameras();
        }

        /// <summary>
        /// Add all the camerasSameSerial which are also on other disks
        /// except this one
        /// </summary>
        private void AddSwitchableCameras()
        {
            var cameraIdsOnOtherDisks = cameraToDiskAssociationsManager.GetCamerasAssociatedWithOtherDisk(camera.Id);
            // The list is cleared and rebuilt in full each time, so repeated events never leave
            // duplicates. Example: if cameras 2 and 3 share the serial and only 3 is on another
            // disk, the list ends with a single entry for camera 3.
            SwitchableCameras.Clear();
            var switchableCameras = camerasSameSerial
                .Where(cam => cameraIdsOnOtherDisks.Contains(cam.Id))
                .Select(cam => new { cam.Id, Name = GetName(cam.Id) })
                .OrderBy(cam => cam.Name);
            foreach (var switchableCamera in switchableCameras)
            {
                var switchableViewModel = switchableProvider(switchableCamera.Name,
                    new RelayCommand(() => cameraToDiskAssociationsManager.Switch(camera.Id, switchableCamera.Id)));
                SwitchableCameras.Add(switchableViewModel);
            }

            NotifyAllPropertiesChanged();
        }

        private string GetName(CameraId cameraId)
        {
            string name;
            if (!nameService.TryGetName(cameraId, out name))
            {
                return string.Empty;
            }

            return name;
        }
    }
}
