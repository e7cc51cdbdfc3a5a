using Telvonex.UI.Components.LiveView.ToolBar.ImageSelection;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView
{
    internal interface IImageViewModel : IViewModelBase
    {
        string Name { get; }

        ImageIndex ImageIndex { get; }

        bool IsSelected { get; set; }
    }
}
