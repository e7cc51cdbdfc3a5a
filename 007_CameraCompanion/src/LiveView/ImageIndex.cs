/*
 * Wraps a uint image index in a value type with implicit conversions to and from uint, value
 * equality, ordering, and addition or subtraction, all working on the raw number.
 */
using System;
using System.Globalization;

namespace CameraCompanion.LiveView;

public readonly struct ImageIndex  : IEquatable<ImageIndex>, IComparable<ImageIndex>
{
    private readonly uint index;

    private ImageIndex(uint index)
    {
        this.index = index;
    }

    public static implicit operator uint(ImageIndex index)
    {
        return index.ToUInt32();
    }

    public static implicit operator ImageIndex(uint index)
    {
        return ToImageIndex(index);
    }

    /// <summary>
    /// The equality and comparison operators all delegate to Equals and CompareTo, so they order by
    /// the raw index.
    /// </summary>
    public static bool operator == (ImageIndex left,  ImageIndex right) => left.Equals(right);

    public static bool operator != (ImageIndex left,  ImageIndex right) => !left.Equals(right);

    public static bool operator < (ImageIndex left,  ImageIndex right) => left.CompareTo(right) <  0;

    public static bool operator <= (ImageIndex left,  ImageIndex right) => left.CompareTo(right) <= 0;

    public static bool operator > (ImageIndex left,  ImageIndex right) => left.CompareTo(right) > 0;

    public static bool operator >= (ImageIndex left,  ImageIndex right) => left.CompareTo(right) >= 0;

    public static ImageIndex operator +(ImageIndex left,  ImageIndex right) => left.Add(right);

    public static ImageIndex operator -(ImageIndex left,  ImageIndex right) => left.Subtract(right);

    public static ImageIndex ToImageIndex(uint index)
    {
        return new ImageIndex(index);
    }
    
    /// <summary>
    /// Returns only -1, 0 or 1 instead of subtracting the two values, because a uint difference
    /// cannot go negative.
    /// </summary>
    public int CompareTo(ImageIndex other)
    {
        if (index == other.index)
        {
            return 0;
        }

        return index < other.index ? -1 : 1;
    }

    public override string ToString()
    {
        return index.ToString(CultureInfo.InvariantCulture);
    }

    public bool Equals(ImageIndex other)
    {
        return index == other.index;
    }

    public override bool Equals(object? obj)
    {
        return obj is ImageIndex other && Equals(other);
    }

    /// <summary>
    /// Equal indexes share a raw value and therefore get the same hash.
    /// </summary>
    public override int GetHashCode()
    {
        return (int)index;
    }

    public uint ToUInt32()
    {
        return index;
    }

    /// <summary>
    /// Addition and subtraction use plain uint arithmetic, so in an unchecked context they wrap: 2
    /// minus 5 gives 4294967293 rather than a negative index.
    /// </summary>
    public ImageIndex Add(ImageIndex other)
    {
        return (ImageIndex) (index + other.index);
    }

    public ImageIndex Subtract(ImageIndex other)
    {
        return (ImageIndex) (index - other.index);
    }
}
