/*
 * One device row in the add-cameras list. It carries identity, credentials, firmware and status
 * for display and filtering, raises property-change events and is disposable.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices.ProductInfo;
using Common;

namespace CameraCompanion.Cameras.AddCameras.Items
{
    internal interface IItemViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Through this contract only IsSelected and Name can be set; the other properties are
        /// read-only.
        /// </summary>
        bool IsSelected { get; set; }

        DeviceItemStatus Status { get; }

        SerialNumber SerialNumber { get; }

        ProductType ProductType { get; }

        string Name { get; set; }

        string ModelName { get; }

        string FilterString { get; }

        NetworkCredential Credentials { get; }

        bool IsRestoreNeeded { get; }

        string FirmwareVersion { get; }

        bool IsAddable { get; }

        /// <summary>
        /// Turns this row into the setup wizard's device object.
        /// </summary>
        SetupWizard.WizardDevice CreateWizardDevice();

        /// <summary>
        /// The password argument defaults to null, so callers may omit it.
        /// </summary>
        Task ContactDeviceAsync(CancellationToken ct, string password = null);
    }
}
