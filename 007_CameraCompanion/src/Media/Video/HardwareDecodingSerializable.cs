using System;

namespace CameraCompanion.Media.Video
{
    /// <summary>
    /// Stored form of the hardware decoding choice: whether it is on, and on which display adapter.
    /// </summary>
    [Serializable]
    public class HardwareDecodingSerializable
    {
        public bool IsEnabled { get; set; }

        public uint AdapterId { get; set; }
    }
}
