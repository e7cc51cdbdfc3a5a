using System;

namespace CameraCompanion.Cameras
{
    /// <summary>
    /// Thrown when a camera id or serial number no longer belongs to a camera in the session.
    /// </summary>
    internal class CameraRemovedException : Exception
    {
    }
}
