/*
 * Returns, asynchronously, a list of CameraRecordConfiguration entries for a single Camera.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.ActionRules
{
    public interface IRecordConfigurationService
    {
        Task<IList<CameraRecordConfiguration>> GetCameraRecordConfigurationsAsync(Camera camera);
    }
}
