/*
 * Tracks which devices have an answered call, keyed by serial number string. FirstCall is raised
 * when the set goes from empty to non-empty, and NoMoreCalls when a removal leaves it empty.
 */
namespace CameraCompanion.LiveView.DoorStation.Private
{
    using System;
    using System.Collections.Generic;

    using Telvonex.Core;
    using Telvonex.Core.DependencyInjection;

    using global::Common;

    [SingleInstance]
    internal class DoorStationCallNotifier : IDoorStationCallNotifier
    {
        private readonly ISet<string> devicesWithOngoingCall = new HashSet<string>();

        public event EventHandler FirstCall;

        public event EventHandler NoMoreCalls;

        public void NotifyCallAnswered(SerialNumber serialNumber)
        {
            // The check runs before the add, so answering a device that is already in the set
            // raises nothing.
            if (this.devicesWithOngoingCall.Count == 0)
            {
                this.FirstCall?.Invoke(this, EventArgs.Empty);
            }

            this.devicesWithOngoingCall.Add((string)serialNumber);
        }

        public void NotifyCallEnded(SerialNumber serialNumber)
        {
            // Ending a call for an unknown serial while the set is empty still raises NoMoreCalls.
            this.devicesWithOngoingCall.Remove((string)serialNumber);
            if (this.devicesWithOngoingCall.Count == 0)
            {
                this.NoMoreCalls?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
