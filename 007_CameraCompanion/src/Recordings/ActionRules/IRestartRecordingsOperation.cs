/*
 * Camera operation contract that adds no members to ICameraOperation.
 */
using CameraCompanion.Configuration.Operations;

namespace CameraCompanion.Recordings.ActionRules
{
    internal interface IRestartRecordingsOperation : ICameraOperation
    {
    }
}
