// Stand-in for the maker's Telvonex.UI library (not part of this commit): the view model of a file picker.
namespace Telvonex.UI.Controls.Browse
{
    using Telvonex.UI.Mvvm;

    public interface IFileBrowserControlViewModel : IViewModelBase
    {
        /// <summary>
        /// The chosen file's full path.
        /// </summary>
        string FilePath { get; set; }

        /// <summary>
        /// The chosen file's name, without its folder.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// The file dialog's filter ("Description|*.ext").
        /// </summary>
        string Filter { get; set; }
    }
}
