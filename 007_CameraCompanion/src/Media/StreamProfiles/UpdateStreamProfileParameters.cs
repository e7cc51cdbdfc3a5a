/*
 * Mutable holder for a serial number, a camera and a sequence of stream profiles; nothing is
 * validated, so any of them may be null.
 */
using System.Collections.Generic;
using Common;
using CameraCompanion.Cameras;

namespace CameraCompanion.Media.StreamProfiles
{
    public class UpdateStreamProfileParameters
    {
        public SerialNumber SerialNumber { get; set; }
        public IEnumerable<StreamProfile> StreamProfiles { get; set; }
        public Camera Camera { get; set; }
    }
}
