using System.Collections.Generic;
using Newtonsoft.Json;

namespace NorraRia.CloudStorage
{
  /// <summary>
  /// Model Dto for a cloudstorage bucket
  /// </summary>
  [JsonObject]
  public class BucketDto
  {
    /// <summary>
    /// Constructor for BucketDto
    /// </summary>
    /// <param name="trigger">trigger</param>
    public BucketDto(string trigger)
    {
      // The trigger is kept as the raw string from the service.
      Trigger = trigger;
    }

    /// <summary>
    /// trigger
    /// </summary>
    public string Trigger { get; }
  }
  
  /// <summary>
  /// Model Dto for the cloudstorage activities and their status
  /// </summary>
  [JsonObject]
  public class CloudStorageStatusDto
  {
    /// <summary>
    /// Constructor for CloudStorageStatusDto
    /// </summary>
    /// <param name="buckets">buckets</param>
    /// <param name="status">status</param>
    public CloudStorageStatusDto(IEnumerable<BucketDto> buckets, string status)
    {
      // Both values are stored as given; no null or empty check is made here.
      Buckets = buckets;
      // The status stays the raw service string rather than an enum, so new values pass through
      // unchanged.
      Status = status;
    }

    /// <summary>
    /// buckets
    /// </summary>
    public IEnumerable<BucketDto> Buckets { get; }

    /// <summary>
    /// status
    /// </summary>
    public string Status { get; }
  }
}
