// Stand-in for the maker's Telvonex.UI library (not part of this commit): keeps the chosen folder and the dialog text.
namespace Telvonex.UI.Controls.Browse.Private
{
    using Telvonex.UI.Mvvm;

    internal class FolderBrowserControlViewModel : ViewModelBase, IFolderBrowserControlViewModel
    {
        public string Path
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string BrowserDescription
        {
            get => this.Get<string>();
            set => this.Set(value);
        }
    }
}
