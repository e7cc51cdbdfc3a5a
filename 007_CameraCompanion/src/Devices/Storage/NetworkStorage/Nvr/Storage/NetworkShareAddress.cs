namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;

using CameraCompanion.Devices.ProductInfo;
using static Telvonex.Core.Contracts.Parameter;

/// <summary>
/// Contains the details of a network share address.
/// </summary>
public class NetworkShareAddress
{
  /// <summary>
  /// Initializes a new instance of the <see cref="NetworkShareAddress"/> class.
  /// </summary>
  /// <param name="address">The network share address or host name.</param>
  /// <param name="productType">The network share address product type.</param>
  public NetworkShareAddress(string address, ProductType productType)
  {
    // Address must not be null but may be empty; the product type is stored unchecked.
    RequiresNotNull(address);

    this.Address = address;
    this.ProductType = productType;
  }

  /// <summary>
  /// Gets the network share address or host name.
  /// </summary>
  public string Address { get; }

  /// <summary>
  /// Gets the product type of the network share address.
  /// </summary>
  public ProductType ProductType { get; }
}
