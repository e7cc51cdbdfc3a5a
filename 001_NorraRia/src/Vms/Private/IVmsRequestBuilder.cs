/*
 * Turns each video-source operation into a VmsApiRequest, always for one resource group ARN.
 * Device id, video-source id and input DTOs are the only other inputs, and they match the methods
 * of IVideoSourceClient.
 */
using NorraRia.Vms.GraphQL.VideoSource.Inputs;

namespace NorraRia.Vms.Private
{
    internal interface IVmsRequestBuilder
    {
        VmsApiRequest BuildCreateVideoSourceRequest(ResourceGroupArn arn, CreateVideoSourceInputDto videoSourceDto);

        VmsApiRequest BuildGetAllVideoSourcesForResourceGroupRequest(ResourceGroupArn arn);

        VmsApiRequest BuildGetVideoSourcesForADeviceRequest(ResourceGroupArn arn, string deviceId);

        VmsApiRequest BuildDeleteVideoSourceRequest(ResourceGroupArn arn, string videoSourceId);

        VmsApiRequest BuildUpdateVideoSourceRequest(ResourceGroupArn arn, string videoSourceId, UpdateVideoSourceInputDto videoSourceDto);
    }
}
