using Newtonsoft.Json;

namespace NorraRia.CloudStorage
{
  /// <summary>
  /// Model Dto for recordings count
  /// </summary>
  [JsonObject]
  public class CloudStorageRecordingsCountDto
  {
    /// <summary>
    /// Constructor for CloudStorageRecordingsCountDto
    /// </summary>
    /// <param name="count">Count of recordings</param>
    public CloudStorageRecordingsCountDto(int count)
    {
      // Number of recordings reported by the service for a device and action rule.
      Count = count;
    }

    /// <summary>
    /// Count of recordings
    /// </summary>
    public int Count { get; }
  }
}
