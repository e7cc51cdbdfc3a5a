using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Name;
using Properties;

namespace CameraCompanion.Common.UI.Progress
{
    internal interface IErrorDialogViewModel
    {
        IEnumerable<string> CamerasWithError { get; }

        Visibility AllCamerasFailedVisibility { get; }

        string WarningText { get; }
    }
}
