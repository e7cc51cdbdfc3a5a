/*
 * An immutable value that holds the inputs for creating a video source. The constructor rejects a
 * blank name or device id and a null arn, and equality and hashing compare all four properties by
 * value.
 */
using NorraRia;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Wrappers.Connect.VideoSource
{
    public readonly struct CreateVideoSourceParameters
    {
        public CreateVideoSourceParameters(string name, ResourceGroupArn arn, string deviceId, int index)
        {
            Parameter.RequiresNotNullOrWhiteSpace(name);
            Parameter.RequiresNotNull(arn);
            Parameter.RequiresNotNullOrWhiteSpace(deviceId);

            Name = name;
            Arn = arn;
            DeviceId = deviceId;
            Index = index;
        }

        public string Name { get; }
        public ResourceGroupArn Arn { get; }
        public string DeviceId { get; }

        /// <summary>
        /// Index is not validated, so any int is accepted, including a negative one.
        /// </summary>
        public int Index { get; }

        public static bool operator ==(CreateVideoSourceParameters left,
            CreateVideoSourceParameters right)
            => left.Equals(right);
        
        public static bool operator !=(CreateVideoSourceParameters left,
            CreateVideoSourceParameters right)
            => !left.Equals(right);

        public bool Equals(CreateVideoSourceParameters other)
        {
            // The static Equals call tolerates null arns, which occur in default instances because
            // they skip the constructor.
            return Name == other.Name && Equals(Arn, other.Arn) && DeviceId == other.DeviceId && Index == other.Index;
        }

        public override bool Equals(object obj)
        {
            return obj is CreateVideoSourceParameters other && Equals(other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The null checks matter for the same reason: a default struct has null strings
                // and a null Arn.
                var hashCode = Name != null ? Name.GetHashCode() : 0;
                // Casting to object makes this a plain reference null check, bypassing any ==
                // overload on ResourceGroupArn.
                hashCode = (hashCode * 397) ^ ((object)Arn != null ? Arn.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (DeviceId != null ? DeviceId.GetHashCode() : 0);
                // Multiplying by 397 before each xor makes field order matter, and unchecked lets
                // overflow wrap instead of throwing.
                hashCode = (hashCode * 397) ^ Index;
                return hashCode;
            }
        }
    }
}
