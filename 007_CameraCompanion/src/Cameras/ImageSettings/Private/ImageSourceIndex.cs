/*
 * Wraps an unsigned image source index so that it converts implicitly to and from uint, converts
 * to int and formats independent of culture.
 */
using System.Globalization;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
  internal struct ImageSourceIndex
  {
    private readonly uint imageSourceIndex;

    private ImageSourceIndex(uint imageSourceIndex)
    {
      this.imageSourceIndex = imageSourceIndex;
    }

    public static implicit operator int(ImageSourceIndex index)
    {
      // The checked cast throws OverflowException for indexes above int.MaxValue, for example
      // 2147483648.
      return checked((int)index.imageSourceIndex);
    }

    public static implicit operator uint(ImageSourceIndex index)
    {
      return index.imageSourceIndex;
    }

    /// <summary>
    /// Conversion from uint is the only way to create an index, because the constructor is private.
    /// </summary>
    public static implicit operator ImageSourceIndex(uint integer)
    {
      return new ImageSourceIndex(integer);
    }

    public override string ToString()
    {
      return imageSourceIndex.ToString(CultureInfo.InvariantCulture);
    }
  }
}
