// Stand-in for the maker's Telvonex.UI library (not part of this commit): the view model of a folder picker.
namespace Telvonex.UI.Controls.Browse
{
    using Telvonex.UI.Mvvm;

    public interface IFolderBrowserControlViewModel : IViewModelBase
    {
        /// <summary>
        /// The chosen folder.
        /// </summary>
        string Path { get; set; }

        /// <summary>
        /// The text the folder dialog shows.
        /// </summary>
        string BrowserDescription { get; set; }
    }
}
