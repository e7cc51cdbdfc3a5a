// Stand-in for the maker's Telvonex.UI library (not part of this commit): keeps the chosen file and the dialog filter;
// a new path also changes the file name.
namespace Telvonex.UI.Controls.Browse.Private
{
    using Telvonex.UI.Mvvm;

    internal class FileBrowserControlViewModel : ViewModelBase, IFileBrowserControlViewModel
    {
        public string FilePath
        {
            get => this.Get<string>();
            set
            {
                if (this.Set(value))
                {
                    this.OnPropertyChanged(nameof(this.FileName));
                }
            }
        }

        public string FileName => string.IsNullOrEmpty(this.FilePath) ? string.Empty : System.IO.Path.GetFileName(this.FilePath);

        public string Filter
        {
            get => this.Get<string>();
            set => this.Set(value);
        }
    }
}
