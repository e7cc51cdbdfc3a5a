/*
 * An immutable container for the data used to update a video source. Only name is checked for
 * null; the device id, serial number, arn and index are stored as given. Unlike the create
 * parameters, this class defines no value equality, so two instances compare by reference.
 */
using NorraRia;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices;
using Common;
using Common.System;

namespace CameraCompanion.Wrappers.Connect.VideoSource
{
    public sealed class UpdateVideoSourceParameters
    {
        public UpdateVideoSourceParameters(
            DeviceId deviceId,
            SerialNumber serialNumber,
            int index,
            ResourceGroupArn arn,
            Optional<string> name)
        {
            Parameter.RequiresNotNull(name);

            DeviceId = deviceId;
            SerialNumber = serialNumber;
            Index = index;
            Arn = arn;
            Name = name;
        }

        public DeviceId DeviceId { get; }
        public ResourceGroupArn Arn { get; }
        public SerialNumber SerialNumber { get; }
        public int Index { get; }
        public Optional<string> Name { get; }
    }
}
