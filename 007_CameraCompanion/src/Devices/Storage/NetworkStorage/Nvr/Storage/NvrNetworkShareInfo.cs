namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;

using static Telvonex.Core.Contracts.Parameter;

/// <summary>
/// Contains basic information about a NVR network share.
/// </summary>
public class NvrNetworkShareInfo
{
  /// <summary>
  /// Initializes a new instance of the <see cref="NvrNetworkShareInfo"/> class.
  /// </summary>
  /// <param name="sharePath">The full path to the network share.</param>
  /// <param name="userName">The user name to use when connecting to the share.</param>
  /// <param name="password">The password to use when connecting to the share.</param>
  public NvrNetworkShareInfo(string sharePath, string userName, string password)
  {
    // All three values are required; unlike the listed-share record, a blank password is rejected
    // here.
    RequiresNotNullOrWhiteSpace(sharePath);
    RequiresNotNullOrWhiteSpace(userName);
    RequiresNotNullOrWhiteSpace(password);

    this.SharePath = sharePath;
    this.UserName = userName;
    this.Password = password;
  }

  /// <summary>
  /// Gets the full path to the network share.
  /// </summary>
  public string SharePath { get; }

  /// <summary>
  /// Gets the user name to use when connecting to the network share.
  /// </summary>
  public string UserName { get; }

  /// <summary>
  /// Gets the password to use when connecting to the network share.
  /// </summary>
  public string Password { get; }
}
