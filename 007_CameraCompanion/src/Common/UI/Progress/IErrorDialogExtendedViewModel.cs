using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using Common;
using Common.Extensions;
using Properties;

namespace CameraCompanion.Common.UI.Progress
{
    internal interface IErrorDialogExtendedViewModel
    {
        IReadOnlyList<IDeviceGroupViewModel> DevicesWithError { get; }

        bool AllDevicesFailed { get; }

        string WarningText { get; }
    }
}
