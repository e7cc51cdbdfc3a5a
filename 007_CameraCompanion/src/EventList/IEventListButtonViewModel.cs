using Telvonex.UI.Mvvm;

namespace CameraCompanion.EventList
{
    internal interface IEventListButtonViewModel : IViewModelBase
    {
    }
}
