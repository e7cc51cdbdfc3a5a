/*
 * Creates the process wrapper for the cloud bridge process.
 */
using NorraRia.ProcessHelper;

namespace NorraRia.CloudBridge
{
    public interface ICloudBridgeProcessProvider
    {
        IProcessWrapper Create();
    }
}
