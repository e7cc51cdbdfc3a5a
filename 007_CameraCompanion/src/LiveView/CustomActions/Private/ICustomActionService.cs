/*
 * Serves custom actions for devices in three ways: it lists the action rules of a device, streams
 * custom action notifications for one port of one serial number, and triggers an action on a
 * virtual port.
 */
namespace CameraCompanion.LiveView.CustomActions.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix;
    using Telvonex.Vapix.ActionRules;
    using Cameras;
    using global::Common;
    using Devices;
    using Devices.IOPorts;
    using Metadata.VirtualInputStateNotification;
    using Recordings.ActionRules;
    using Session;
    using Session.Notifications;

    internal interface ICustomActionService
    {
        /// <summary>
        /// Keyed by both serial number and port, so each subscription follows a single port of one
        /// device.
        /// </summary>
        IObservable<CustomActionNotification> CustomActionStateChanged(SerialNumber serialNumber, uint port);

        Task<IEnumerable<ActionRule>> GetCustomActionsAsync(Device device);

        /// <summary>
        /// The caller passes the port's current state along with the action type, and gets back a
        /// boolean result.
        /// </summary>
        Task<bool> TriggerCustomActionAsync(Device device, uint virtualPort, CustomActionType inputType, PortState currentState);
    }
}
