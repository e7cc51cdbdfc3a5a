// Stand-in for the cloud service's device records as a device's agent fills them in: what the device
// tells the service of its product (type and model), published as a change of the device.
namespace CloudService
{
    using System.Linq;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;

    public sealed partial class CloudServiceStandIn
    {
        /// <summary>
        /// What a device tells the service of itself through its agent: its product type (as the
        /// device names it, Brand.ProdType) and model; an updated device event with its state before and after.
        /// </summary>
        public Task ReportDeviceProductAsync(string serialNumber, string type, string model)
        {
            JsonObject before, current;
            lock (gate)
            {
                var device = devices.Values.Single(d => d["serialNumber"]?.GetValue<string>() == serialNumber);
                before = (JsonObject)Copy(device);
                device["type"] = type;
                device["model"] = model;
                current = (JsonObject)Copy(device);
            }

            return PublishAsync("device", "updated", null, new JsonObject { ["device"] = current }, new JsonObject { ["device"] = before });
        }
    }
}
