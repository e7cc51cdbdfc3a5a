/*
 * Value object naming one firmware build by id, version and hash. Equals and GetHashCode both use
 * all three, so equal deployments produce equal hashes.
 */
namespace CameraCompanion.Devices.Firmware
{
    public sealed class FirmwareDeployment
    {
        public FirmwareDeployment(int firmwareId, string version, string hash)
        {
            FirmwareId = firmwareId;
            Version = version;
            Hash = hash;
        }

        public int FirmwareId { get; }

        public string Version { get; }

        public string Hash { get; }

        public override bool Equals(object obj)
        {
            var other = obj as FirmwareDeployment;
            if (other == null)
            {
                return false;
            }

            return other.FirmwareId == this.FirmwareId
                   && other.Version == this.Version
                   && other.Hash == this.Hash;
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplications wrap instead of throwing. For id 1 with a null
            // version and hash, the result is (1*397)*397 = 157609.
            unchecked
            {
                var hashCode = FirmwareId;
                hashCode = hashCode * 397 ^ (Version != null ? Version.GetHashCode() : 0);
                hashCode = hashCode * 397 ^ (Hash != null ? Hash.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
