/*
 * Immutable pair of a device serial number and the names of its cameras; the constructor rejects a
 * blank serial number and a null name sequence.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Common;

namespace CameraCompanion.Cameras.TiltOrientations.Private
{
    internal class TiltOrientationDevice
    {
        public TiltOrientationDevice(SerialNumber serialNumber, IEnumerable<string> cameraNames)
        {
            serialNumber.RequiresNotNullOrWhiteSpace();
            cameraNames.RequiresNotNull();

            SerialNumber = serialNumber;
            CameraNames = cameraNames;
        }

        public SerialNumber SerialNumber { get; }
        public IEnumerable<string> CameraNames { get; }
    }
}
