/*
 * Shared view model base from which every camera status type here derives.
 */
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Media.Status
{
    internal abstract class CameraStatusBase : ViewModelBase 
    {
        protected CameraStatusBase(){}
    }
}
