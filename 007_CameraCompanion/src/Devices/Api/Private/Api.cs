/*
 * Immutable identifier-and-version pair that ApiDescriptions searches when checking whether a
 * device offers an API.
 */
namespace CameraCompanion.Devices.Api.Private
{
	internal sealed class Api
    {
        public Api(string id, System.Version version)
        {
            this.Id = id;
            this.Version = version;
        }

        public string Id { get; }

        public System.Version Version { get; }
    }
}
