/*
 * Marker status shown when the video control reports the Paused state.
 */
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Media.Status 
{
    internal class PausedStatus : CameraStatusBase
    {
        public PausedStatus()
        {
        }
    }
}
