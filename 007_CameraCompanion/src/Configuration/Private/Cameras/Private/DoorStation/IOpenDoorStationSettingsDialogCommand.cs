/*
 * Command contract for the door station settings dialog; holders must dispose it.
 */
using System;

namespace CameraCompanion.Configuration.Private.Cameras.Private.DoorStation
{
    internal interface IOpenDoorStationSettingsDialogCommand : IDisposable
    {
    }
}
