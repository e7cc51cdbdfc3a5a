// Stand-in for the maker's Telvonex.UI library (not part of this commit): what the save-file dialog
// opens with; FileName holds the chosen file afterwards.
namespace Telvonex.UI.Mvvm
{
    public class SaveFileDialogSettings
    {
        public string Filter { get; set; }

        public string InitialDirectory { get; set; }

        public string FileName { get; set; }
    }
}
