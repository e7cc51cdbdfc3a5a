/*
 * Describes the cloud bridge executable by file path, file name and process name.
 */
namespace NorraRia.CloudBridge
{
    public interface ICloudBridgeExecutableProvider
    {
        string FilePath { get; }

        string FileName { get; }

        string ProcessName { get; }
    }
}
