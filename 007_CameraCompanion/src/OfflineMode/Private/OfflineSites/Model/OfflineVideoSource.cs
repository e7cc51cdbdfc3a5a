namespace CameraCompanion.OfflineMode.Private.OfflineSites.Model
{
    /// <summary>
    /// A video source of an offline device: its channel index and name.
    /// </summary>
    internal sealed class OfflineVideoSource
    {
        public OfflineVideoSource(int index, string name)
        {
            Index = index;
            Name = name;
        }

        public int Index { get; }

        public string Name { get; }
    }
}
