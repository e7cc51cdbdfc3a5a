namespace CameraCompanion.NorraRia.CloudBridge.Private.Startup
{
    /// <summary>
    /// Implemented by CloudBridgePreparer.
    /// </summary>
    internal interface ICloudBridgePreparer
    {
        void PrepareCloudBridge();
    }
}
