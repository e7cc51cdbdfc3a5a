/*
 * Immutable device reference nested in each VideoSourceDto. The queries in VmsRequestBuilder
 * select only the device id, so the other values are not requested there.
 */
namespace NorraRia.Vms.GraphQL.VideoSource
{
    public class DeviceReferenceDto
    {
        public DeviceReferenceDto(string id, string model, string originalId, string resourceGroupArn)
        {
            Id = id;
            Model = model;
            OriginalId = originalId;
            ResourceGroupArn = resourceGroupArn;
        }

        public string Id { get; }
        public string Model { get; }
        public string OriginalId { get; }
        public string ResourceGroupArn { get; }
    }
}
