using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.IOPorts;
using CameraCompanion.LiveView.CustomActions.Private;
using Common;
using Telvonex.Vapix.ActionRules;

namespace CameraCompanion.LiveView.CustomActions
{
    internal interface ICustomActionService
    {
        IObservable<CustomActionNotification> CustomActionStateChanged(SerialNumber serialNumber, uint port);

        Task<IEnumerable<ActionRule>> GetCustomActionsAsync(Device device);

        Task<bool> TriggerCustomActionAsync(Device device, uint virtualPort, CustomActionType inputType, PortState currentState);
    }
}
