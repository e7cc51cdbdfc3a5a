/*
 * Keeps the top-level message type names as string constants so that every use shares one
 * spelling.
 */
namespace Telvonex.Webrtc.Private.Messages
{
    internal static class MessageTypeName
    {
        public const string Signaling = "signaling";
        public const string Hello = "hello";
        public const string InitSession = "initSession";
        public const string Error = "error";
    }
}
