namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;

using static Telvonex.Core.Contracts.Parameter;

/// <summary>
/// Contains the additional parameters that can be specified when adding a network share to an NVR.
/// </summary>
public class NvrNetworkShareParameters
{
  /// <summary>
  /// Initializes a new instance of the <see cref="NvrNetworkShareParameters"/> class.
  /// </summary>
  /// <param name="serial">The serial number of the device that will use the share.</param>
  /// <param name="quota">The size allocated (in MB) for the recordings on the share.</param>
  /// <param name="description">An optional share description to allow for easy identification.</param>
  /// <param name="userName">An optional user name for the share.</param>
  /// <param name="password">An optional password for the share.</param>
  public NvrNetworkShareParameters(string serial, int quota, string description = default, string userName = default, string password = default)
  {
    // Only the serial is checked; quota is not range-checked, so zero or negative values pass
    // through.
    RequiresNotNullOrWhiteSpace(serial);

    Serial = serial;
    Quota = quota;
    // Description, user name and password default to null when not supplied.
    Description = description;
    UserName = userName;
    Password = password;
  }

  /// <summary>
  /// Gets the serial number of the device that will use the share.
  /// </summary>
  public string Serial { get; }

  /// <summary>
  /// Gets the size allocated (in MB) for the recordings on the share.
  /// </summary>
  public int Quota { get; }

  /// <summary>
  /// Gets the optional share description to allow for easy identification.
  /// </summary>
  public string Description { get; }

  /// <summary>
  /// Gets the optional user name for the share.
  /// </summary>
  public string UserName { get; }

  /// <summary>
  /// Gets the optional password for the share.
  /// </summary>
  public string Password { get; }
}
