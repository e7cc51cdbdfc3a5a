/*
 * Keeps the data channel method names as string constants so that every use shares one spelling.
 */
namespace Telvonex.Webrtc.Private.Messages
{
    internal static class DataChannelMethodName
    {
        public const string CloseTunnel = "closeTunnel";
        public const string CreateTunnel = "createTunnel";
        public const string CloseSession = "closeSession";
        public const string Pong = "pong";
    }
}
