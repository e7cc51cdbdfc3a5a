/*
 * Renames a device in the cloud and keeps the local name state in step. RenameAsync publishes the
 * new name on the mediator before the remote update, so listeners show it at once, and republishes
 * the old name if the update fails. After a successful update it also asks the device itself to
 * change its discovery friendly names.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using CameraCompanion.Common.Service.Dialog.ErrorMessage;
using CameraCompanion.Wrappers.Connect.Devices;
using CameraCompanion.Properties;
using CameraCompanion.Sites;
using Common.Mediating;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Devices.Name.Private
{
    [Telvonex.Core.DependencyInjection.SingleInstance]
    internal class RenameDeviceService : IRenameDeviceService
    {
        private readonly IDevicesClientWrapper devicesClientWrapper;
        private readonly ISiteService siteService;
        private readonly IErrorMessageService errorMessageService;
        private readonly IMediator mediator;
        private readonly INameService nameService;
        private readonly IProductTypeService productTypeService;
        private readonly IDeviceFriendlyNameService deviceFriendlyNameService;

        public RenameDeviceService(
            IDevicesClientWrapper devicesClientWrapper,
            ISiteService siteService,
            IErrorMessageService errorMessageService,
            IMediator mediator,
            INameService nameService,
            IProductTypeService productTypeService,
            IDeviceFriendlyNameService deviceFriendlyNameService)
        {
            this.devicesClientWrapper = devicesClientWrapper;
            this.siteService = siteService;
            this.errorMessageService = errorMessageService;
            this.mediator = mediator;
            this.nameService = nameService;
            this.productTypeService = productTypeService;
            this.deviceFriendlyNameService = deviceFriendlyNameService;
        }

        public async Task<bool> RenameAsync(global::Common.SerialNumber serialNumber, string newName, CancellationToken ct)
        {
            newName.RequiresNotNullOrWhiteSpace();

            // A device without a known name cannot be renamed, and nothing is published.
            if (!nameService.TryGetName(serialNumber, out var oldName))
            {
                Warn($"Name not found for {serialNumber}. Rename aborted.");
                return false;
            }

            if (IsRenamingUnnecessary(serialNumber, newName, oldName))
            {
                return false;
            }

            // Optimistic update: DeviceNameService stores and broadcasts this name before the
            // remote call finishes.
            mediator.NotifyNewData(new DeviceNameNotification(serialNumber, newName));

            if (await ExecuteRenameCameraAsync(serialNumber, newName, ct))
            {
                // The friendly name result is not checked; RenameAsync returns true once the cloud
                // rename has succeeded.
                await deviceFriendlyNameService.TryUpdateAsync(serialNumber, newName, ct);
                return true;
            }

            // Rollback: republishing the old name restores the cache and its observers to their
            // state before the attempt.
            mediator.NotifyNewData(new DeviceNameNotification(serialNumber, oldName));
            return false;
        }

        private bool IsRenamingUnnecessary(global::Common.SerialNumber serialNumber, string newName, string oldName)
        {
            // For camera products, a new name that already equals one of the device's camera names
            // counts as no change, and the method returns without publishing anything.
            if (productTypeService.Get(serialNumber) == ProductInfo.ProductType.Camera
                && nameService.GetCameraNames(serialNumber).Contains(n => n == newName))
            {
                return true;
            }

            // The comparison is ordinal, so a change only in letter case still counts as a rename.
            if (newName.Equals(oldName, StringComparison.Ordinal))
            {
                Warn($"New name matches old name. No rename will be performed.");
                // Unlike the camera-name case above, the current name is republished here.
                mediator.NotifyNewData(new DeviceNameNotification(serialNumber, oldName));
                return true;
            }

            return false;
        }

        private async Task<bool> ExecuteRenameCameraAsync(
            global::Common.SerialNumber serialNumber,
            string newName,
            CancellationToken ct)
        {
            // Without a current site the rename fails silently; no error message is shown, unlike
            // a failed update.
            if (!siteService.TryGetCurrentSite(out var site))
            {
                return false;
            }

            if (await devicesClientWrapper.UpdateDeviceAsync(serialNumber: serialNumber, site.Id, ct: ct, name: newName))
            {
                return true;
            }

            // The user sees an error dialog; RenameAsync then republishes the old name.
            errorMessageService.ShowErrorMessage(Resources.FailureCaption_Operation_Error, string.Format(CultureInfo.CurrentCulture, Resources.RenameDeviceErrorMessage), false);
            Warn($"Rename to '{newName}' failed for {serialNumber}.");
            return false;
        }
    }
}
