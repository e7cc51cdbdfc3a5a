/*
 * Marker status set by ReportNoStreamingAllowed in the status view model.
 */
namespace CameraCompanion.Media.Status 
{
    internal class NoStreamingAllowedStatus : CameraStatusBase
    {
        public NoStreamingAllowedStatus()
        {
        }
    }
}
