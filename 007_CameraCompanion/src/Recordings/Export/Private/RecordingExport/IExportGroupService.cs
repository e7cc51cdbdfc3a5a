/*
 * Splits a sequence of cameras asynchronously into groups, and each group is a read-only list of
 * cameras.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport
{
    internal interface IExportGroupService
    {
        Task<IEnumerable<IReadOnlyList<Camera>>> GroupAsync(IEnumerable<Camera> cameras);
    }
}
