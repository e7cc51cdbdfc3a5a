/*
 * Builds the error dialog model for a set of failed devices. Each serial number is looked up
 * through the site device info service, and those it cannot resolve are dropped. The rest are
 * split by product type into recorder, speaker and camera groups, which the dialog shows as headed
 * lists. The warning text depends on whether all devices failed, and help is hidden and
 * unsupported.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using Common;
using Common.Extensions;

namespace CameraCompanion.Common.UI.Progress.Private
{
    using Properties;

    internal class ErrorDialogExtendedViewModel : ExtendedDialogViewModelBase, IErrorDialogExtendedViewModel
    {
        private readonly ISiteDeviceInfoService productTypeService;

        public ErrorDialogExtendedViewModel(ISiteDeviceInfoService productTypeService, IEnumerable<SerialNumber> devicesWithError, bool allDevicesFailed = false)
        {
            Parameter.RequiresNotNull(devicesWithError);

            // Must be assigned before the grouping call below, which reads this field.
            this.productTypeService = productTypeService;
            this.AllDevicesFailed = allDevicesFailed;
            // Grouping runs once, here, so DevicesWithError is a fixed result and does not follow
            // later changes to the service or to the input sequence.
            this.DevicesWithError = this.GroupDevicesByProductType(devicesWithError);
        }

        public IReadOnlyList<IDeviceGroupViewModel> DevicesWithError { get; }

        public bool AllDevicesFailed { get;  }

        public string WarningText => this.AllDevicesFailed ? Resources.ErrorDialogExViewModel_AllDevicesFailed :
            Resources.ErrorDialogExViewModel_SomeDevicesFailed;

        public override Visibility HelpVisibility => Visibility.Hidden;

        /// <summary>
        /// HelpVisibility keeps the help button hidden, and invoking help anyway throws
        /// NotSupportedException.
        /// </summary>
        protected override void ShowHelp()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Groups are added in a fixed order (recorders, speakers, cameras), and a type with no
        /// failed devices gets no group. For example, two speakers and one camera give two groups:
        /// speakers first, then cameras.
        /// </summary>
        private IReadOnlyList<IDeviceGroupViewModel> GroupDevicesByProductType(IEnumerable<SerialNumber> devicesWithError)
        {
            var deviceInfosWithError = new List<SiteDeviceInfo>();

            // A serial number the service does not know is skipped without any message, so fewer
            // names can appear than serial numbers were passed in.
            foreach (var serialNumber in devicesWithError)
            {
                if (this.productTypeService.TryGetSiteDeviceInfo(serialNumber, out var siteDeviceInfo))
                {
                    deviceInfosWithError.Add(siteDeviceInfo);
                }
            }

            var deviceGroups = new List<IDeviceGroupViewModel>();

            // Group NVR's
            var nvrDevices = deviceInfosWithError.Where(d => d.ProductType == ProductType.PritaRo).Select(d => d.Name).ToList();

            if (nvrDevices.Any())
            {
                deviceGroups.Add(new NvrGroupViewModel(nvrDevices));
            }

            // Group speakers
            var speakerDevices = deviceInfosWithError.Where(d => d.ProductType == ProductType.Speaker).Select(d => d.Name).ToList();

            if (speakerDevices.Any())
            {
                deviceGroups.Add(new SpeakerGroupViewModel(speakerDevices));
            }

            // Group cameras
            var cameraDevices = deviceInfosWithError.Where(d => (d.ProductType != ProductType.PritaRo) && (d.ProductType != ProductType.Speaker)).Select(d => d.Name).ToList();

            // The camera group takes every resolved device whose type is neither PritaRo nor
            // Speaker, so each resolved device lands in exactly one group.
            if (cameraDevices.Any())
            {
                deviceGroups.Add(new CameraGroupViewModel(cameraDevices));
            }

            // Empty when no serial number resolved.
            return deviceGroups.ToReadOnlyList();
        }
    }
}
