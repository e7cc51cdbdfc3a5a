namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;

using System;
using static System.FormattableString;
using global::Common;

/// <summary>
/// Represents storage provided on the NVR via a network share.
/// </summary>
/// <remarks>
/// A network share is where an NVR stores recordings.
/// See Also <see cref="NetworkShareStorageInformation"/>.
/// </remarks>
public class NvrShareStorageInfo : NetworkShareStorageInformation, IEquatable<NvrShareStorageInfo>, IStorageInformationWithNvrDevice
{
  /// <summary>
  /// Initializes a new instance of the <see cref="NvrShareStorageInfo"/> class.
  /// </summary>
  /// <param name="nvrSerialNumber">Serial number of the NVR holding the network share.</param>
  /// <param name="name">Name of the network share.</param>
  /// <param name="networkShareInfo">The network share to be installed.</param>
  public NvrShareStorageInfo(SerialNumber nvrSerialNumber, string name, NetworkShareInfo networkShareInfo)
      : base(networkShareInfo)
  {
    this.NvrSerialNumber = nvrSerialNumber;
    this.Name = name;
  }

  /// <summary>
  /// Gets the serial number of the NVR.
  /// </summary>
  public SerialNumber NvrSerialNumber { get; }

  /// <summary>
  /// Gets the name of the share.
  /// </summary>
  public string Name { get; }

  /// <summary>
  /// Returns whether first equals second.
  /// </summary>
  /// <param name="first">The first storage.</param>
  /// <param name="second">The seconds storage.</param>
  /// <returns>True if they are the same.</returns>
  public static bool operator ==(NvrShareStorageInfo first, NvrShareStorageInfo second)
  {
    // object.Equals handles null on either side before calling the overridden Equals, so two nulls
    // compare equal.
    return object.Equals(first, second);
  }

  /// <summary>
  /// Returns whether first differs from second.
  /// </summary>
  /// <param name="first">The first storage.</param>
  /// <param name="second">The seconds storage.</param>
  /// <returns>True if they are not the same.</returns>
  public static bool operator !=(NvrShareStorageInfo first, NvrShareStorageInfo second)
  {
    return !object.Equals(first, second);
  }

  /// <inheritdoc/>
  public bool Equals(NvrShareStorageInfo other)
  {
    // Equality looks only at the NVR serial, so two shares with different names on the same NVR
    // count as equal.
    return other is not null &&
        this.NvrSerialNumber == other.NvrSerialNumber;
  }

  /// <inheritdoc/>
  public override int GetHashCode()
  {
    // The hash uses DiskId from the base class while Equals compares the NVR serial; equal
    // instances must still produce equal hashes for dictionary and set lookups to work.
    return this.DiskId.GetHashCode();
  }

  /// <inheritdoc/>
  public override bool Equals(object obj)
  {
    return this.Equals(obj as NvrShareStorageInfo);
  }

  /// <inheritdoc/>
  public override string ToString()
  {
    return Invariant($"NVR share {this.ShareToInstall} on NVR device {this.NvrSerialNumber}.");
  }
}
