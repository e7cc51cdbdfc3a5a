/*
 * Wraps a privacy mask number held as a uint. It converts implicitly to and from uint and to int,
 * and formats the same way under every culture.
 */
using System.Globalization;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    internal struct MaskIndex
    {
        private readonly uint maskIndex;

        private MaskIndex(uint maskIndex)
        {
            this.maskIndex = maskIndex;
        }

        public static implicit operator uint(MaskIndex index)
        {
            return index.maskIndex;
        }

        public static implicit operator int(MaskIndex index)
        {
            // Outside a checked context, a value above int.MaxValue becomes negative. There is no
            // conversion back from int.
            return (int)index.maskIndex;
        }

        public static implicit operator MaskIndex(uint integer)
        {
            return new MaskIndex(integer);
        }

        // The mask index is always formatted with the invariant culture.
        public override string ToString()
        {
            return maskIndex.ToString(CultureInfo.InvariantCulture);
        }
    }
}
