/*
 * An immutable mediator message saying that one recording mode of a camera was switched on or off.
 * ChangedByUser separates changes made by the user from other changes.
 */
namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings;
using global::Common.Mediating;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings;

internal class CameraRecordSettingChanged : IMediatorData
{
    public CameraRecordSettingChanged(CameraId cameraId, RecordingMode recordingType, bool isActive, bool changedByUser)
    {
        this.CameraId = cameraId;
        RecordingType = recordingType;
        IsActive = isActive;
        ChangedByUser = changedByUser;
    }

    public CameraId CameraId { get; }

    public RecordingMode RecordingType { get; }

    public bool IsActive { get; }

    /// <summary>
    /// Set only through the constructor, so a receiver sees exactly what the sender reported.
    /// </summary>
    public bool ChangedByUser { get; }
}
