/*
 * Defines the signaling message contracts in layers. Every signaling message adds a target id to
 * the base message. Requests also carry a required organization id, a required access token and
 * required typed data. Responses carry typed data and report errors through GetDataError.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.Signaling
{
    internal interface ISignalingMessage : IMessage
    {
        [JsonProperty("targetId")]
        string TargetId { get; }
    }

    internal interface ISignalingRequestMessage : ISignalingMessage, IMessage
    {
        [JsonRequired]
        [JsonProperty("orgId")]
        string OrganizationId { get; }

        [JsonRequired]
        [JsonProperty("accessToken")]
        string AccessToken { get; }
    }

    internal interface ISignalingRequestMessage<TParam> : ISignalingRequestMessage, ISignalingMessage, IMessage
    {
        [JsonRequired]
        [JsonProperty("data")]
        MessageData<TParam> MessageData { get; }
    }

    internal interface ISignalingResponseMessage : ISignalingMessage, IMessage
    {
        /// <summary>
        /// TryGetErrorMessage reads this as true when the response carries an error and then
        /// formats dataError.
        /// </summary>
        bool GetDataError(out MessageDataError dataError);
    }

    internal interface ISignalingResponseMessage<TParams> : ISignalingResponseMessage, ISignalingMessage, IMessage
    {
        MessageData<TParams> MessageData { get; }
    }

}
