/*
 * Builds one VmsApiRequest for each video source operation, each with a fixed GraphQL document and
 * an anonymous Variables object. The property names in Variables must match the $ names in the
 * document. Every operation passes the resource group ARN as text from ResourceGroupArn.ToString.
 * The selections decide which VideoSourceDto fields come back, so a field added to the DTO also
 * needs a matching selection here. The returned requests have no Authorization header until
 * VmsClient adds one.
 */
namespace NorraRia.Vms.Private
{
    internal class VmsRequestBuilder : IVmsRequestBuilder
    {
        /// <summary>
        /// The input DTO is sent as $videoSourceDto with the server type CreateVideoSourceInput.
        /// The selection asks for id and success, matching SuccessWithIdDto.
        /// </summary>
        public VmsApiRequest BuildCreateVideoSourceRequest(ResourceGroupArn arn,
            GraphQL.VideoSource.Inputs.CreateVideoSourceInputDto videoSourceDto)
        {
            var arnAsText = arn.ToString();
            return new VmsApiRequest()
            {
                Query = @"
mutation create($resourceGroupArn: ResourceGroupArn!, $videoSourceDto: CreateVideoSourceInput!) {
	createVideoSource(arn: $resourceGroupArn, videoSource: $videoSourceDto) {
		id
		success
	}
}",
                Variables = new
                {
                    videoSourceDto = videoSourceDto,
                    resourceGroupArn = arnAsText
                }
            };
        }

        /// <summary>
        /// Selects the edges/node shape that ListVideoSourcesResponseDto reads. originalId,
        /// videoProvider and tiltOrientation are not selected.
        /// </summary>
        public VmsApiRequest BuildGetAllVideoSourcesForResourceGroupRequest(ResourceGroupArn arn)
        {
            var arnAsText = arn.ToString();
            return new VmsApiRequest()
            {
                Query = @"
query get($resourceGroupArn: ResourceGroupArn!) {
	videoSources (arn: $resourceGroupArn) {
		edges {
			node {
				id
			name
			arn
			device {
				id
			}
			index
			supportedImageResolutions
			}
		}
	}
}",
                Variables = new
                {
                    resourceGroupArn = arnAsText
                }
            };
        }

        /// <summary>
        /// Selects the device's video sources directly, without edges, matching DeviceDto. Unlike
        /// the list query, this one includes originalId.
        /// </summary>
        public VmsApiRequest BuildGetVideoSourcesForADeviceRequest(ResourceGroupArn arn, string deviceId)
        {
            var arnAsText = arn.ToString();
            return new VmsApiRequest()
            {
                Query = @"
query get($resourceGroupArn: ResourceGroupArn!, $deviceId: DeviceId!) {
	device (arn: $resourceGroupArn, id: $deviceId) {
		videoSources {
			id
			originalId
			name
			arn
			device {
				id
			}
			index
			supportedImageResolutions
		}
	}
}",
                Variables = new
                {
                    deviceId = deviceId,
                    resourceGroupArn = arnAsText
                }
            };
        }

        /// <summary>
        /// Only success is selected, matching SuccessDto.
        /// </summary>
        public VmsApiRequest BuildDeleteVideoSourceRequest(ResourceGroupArn arn, string videoSourceId)
        {
            var arnAsText = arn.ToString();
            return new VmsApiRequest()
            {
                Query = @"
mutation delete($resourceGroupArn: ResourceGroupArn!, $videoSourceId: VideoSourceId!) {
	deleteVideoSource(arn: $resourceGroupArn, videoSourceId: $videoSourceId) {
		success
	}
}",
                Variables = new
                {
                    videoSourceId = videoSourceId,
                    resourceGroupArn = arnAsText
                }
            };
        }

        /// <summary>
        /// $videoSourceId picks the target, and $videoSourceDto carries the new arn, deviceId, name
        /// and index as UpdateVideoSourceInput.
        /// </summary>
        public VmsApiRequest BuildUpdateVideoSourceRequest(ResourceGroupArn arn, string videoSourceId, GraphQL.VideoSource.Inputs.UpdateVideoSourceInputDto videoSourceDto)
        {
            var arnAsText = arn.ToString();
            return new VmsApiRequest()
            {
                Query = @"
mutation update($resourceGroupArn: ResourceGroupArn!, $videoSourceId: VideoSourceId!, $videoSourceDto: UpdateVideoSourceInput!) {
	updateVideoSource(arn: $resourceGroupArn, videoSourceId: $videoSourceId, videoSource: $videoSourceDto) {
		success
	}
}",
                Variables = new
                {
                    videoSourceId = videoSourceId,
                    videoSourceDto = videoSourceDto,
                    resourceGroupArn = arnAsText
                }
            };
        }
    }
}
