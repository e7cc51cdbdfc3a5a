/*
 * Shows a single dialog for a set of busy devices, named by serial number, and returns a bool from
 * it.
 */
using System.Collections.Generic;
using Common;

namespace CameraCompanion.Configuration.Operations.Private
{
    /// <summary>
    /// Implemented by BusyDeviceDialogService.
    /// </summary>
    internal interface IBusyDeviceDialogService
    {
        bool ShowDeviceIsBusyDialog(IEnumerable<SerialNumber> serialNumbers);
    }
}
