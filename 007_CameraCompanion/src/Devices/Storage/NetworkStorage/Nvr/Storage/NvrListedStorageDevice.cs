namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;

using System;
using static Telvonex.Core.Contracts.Parameter;

/// <summary>
/// Class that contains information about a storage device that is listed on an NVR.
/// </summary>
public class NvrListedStorageDevice : IEquatable<NvrListedStorageDevice>
{
  /// <summary>
  /// Initializes a new instance of the <see cref="NvrListedStorageDevice"/> class.
  /// </summary>
  /// <param name="macAddress">The MAC address of the device.</param>
  /// <param name="address">The IP or host name address of the device.</param>
  /// <param name="description">The optional description of the device.</param>
  public NvrListedStorageDevice(string macAddress, string address, string description)
  {
    // Description can be null/empty as it's an optional field.
    RequiresNotNullOrWhiteSpace(macAddress);
    // Address may be empty but not null, while the MAC address must also contain non-whitespace
    // text.
    RequiresNotNull(address);

    MacAddress = macAddress;
    Address = address;
    Description = description;
  }

  /// <summary>
  /// Gets the MAC address of the device.
  /// </summary>
  public string MacAddress { get; }

  /// <summary>
  /// Gets the IP or host name address of the device.
  /// </summary>
  public string Address { get; }

  /// <summary>
  /// Gets the description of the device.
  /// </summary>
  public string Description { get; }

  /// <inheritdoc/>
  public bool Equals(NvrListedStorageDevice other)
  {
    if (other is null)
    {
      return false;
    }

    // Two devices are equal only when MAC, address and description all match with ordinal,
    // case-sensitive string comparison; a null and an empty description differ.
    return MacAddress == other.MacAddress &&
      Address == other.Address &&
      Description == other.Description;
  }
}
