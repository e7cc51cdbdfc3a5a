using Newtonsoft.Json;

namespace NorraRia.CloudStorage
{
  /// <summary>
  /// Model Dto for the earliest recording
  /// </summary>
  [JsonObject]
  public class CloudStorageEarliestRecordingDto
  {
    /// <summary>
    /// Constructor for CloudStorageEarliestRecordingDto
    /// </summary>
    /// <param name="startTime">The earliest recording start time</param>
    public CloudStorageEarliestRecordingDto(int startTime)
    {
      // The unit of the start time is whatever the service sends as an integer.
      StartTime = startTime;
    }

    /// <summary>
    /// Earliest reccording start time
    /// </summary>
    public int StartTime { get; }
  }
}
