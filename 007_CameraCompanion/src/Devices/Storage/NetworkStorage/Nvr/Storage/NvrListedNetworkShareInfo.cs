namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;

using static Telvonex.Core.Contracts.Parameter;

/// <summary>
/// Class that contain information about a listed share.
/// </summary>
public class NvrListedNetworkShareInfo
{
  /// <summary>
  /// Initializes a new instance of the <see cref="NvrListedNetworkShareInfo"/> class.
  /// </summary>
  /// <param name="path">Directory path.</param>
  /// <param name="mac">Mac address of the share.</param>
  /// <param name="userName">Username for the share.</param>
  /// <param name="description">Description text for the share.</param>
  /// <param name="quotaSizeMB">Quota size for the share.</param>
  /// <param name="usedSizeMB">Used size for the share.</param>
  public NvrListedNetworkShareInfo(
    string path,
    string mac,
    string userName,
    string description,
    uint quotaSizeMB,
    uint usedSizeMB)
  {
    // Path, MAC and user name must be non-blank; description may be null or empty.
    RequiresNotNullOrWhiteSpace(path);
    RequiresNotNullOrWhiteSpace(mac);
    RequiresNotNullOrWhiteSpace(userName);

    this.Path = path;
    this.MacAddress = mac;
    this.UserName = userName;
    // Quota and used size are unsigned megabyte counts, so neither can be negative; nothing checks
    // that used stays within quota.
    this.Description = description;
    this.QuotaSizeMB = quotaSizeMB;
    this.UsedSizeMB = usedSizeMB;
  }

  /// <summary>
  /// Gets path.
  /// </summary>
  public string Path { get; }

  /// <summary>
  /// Gets MAC address.
  /// </summary>
  public string MacAddress { get; }

  /// <summary>
  /// Gets user name.
  /// </summary>
  public string UserName { get; }

  /// <summary>
  /// Gets description.
  /// </summary>
  public string Description { get; }

  /// <summary>
  /// Gets quota size (in mega bytes).
  /// </summary>
  public uint QuotaSizeMB { get; }

  /// <summary>
  /// Gets used size (in mega bytes).
  /// </summary>
  public uint UsedSizeMB { get; }
}
