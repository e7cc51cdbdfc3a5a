/*
 * Transport protocol choice between TCP and UDP.
 */
namespace NorraRia.CloudBridge.Configuration
{
    public enum Protocol
    {
        Tcp,
        Udp
    }
}
