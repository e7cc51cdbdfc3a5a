/*
 * Describes turning a raw message string into a Message and returning false when that fails.
 */
using Telvonex.Webrtc.Private.Messages;

namespace Telvonex.Webrtc.Private.Parsers
{
    internal interface IIncomingMessageParser
    {
        bool TryParse(string messageString, out Message message);
    }
}
