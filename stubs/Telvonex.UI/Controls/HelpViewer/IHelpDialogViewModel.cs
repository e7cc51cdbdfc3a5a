// Stand-in for the maker's Telvonex.UI library (not part of this commit): the help viewer's view model.
namespace Telvonex.UI.Controls.HelpViewer
{
    using System;
    using Telvonex.UI.Mvvm;

    public interface IHelpDialogViewModel : IWindowViewModelBase
    {
        event EventHandler Unloaded;

        void Load(HelpDialogParameters parameters);
    }
}
