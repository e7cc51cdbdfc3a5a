// Stand-in for the maker's Telvonex.UI library (not part of this commit): the help viewer's view
// model: holds the parameters it was opened or last loaded with, and tells when its window unloads.
namespace Telvonex.UI.Controls.HelpViewer.Private
{
    using System;
    using Telvonex.UI.Mvvm;

    internal class HelpDialogViewModel : WindowViewModelBase, IHelpDialogViewModel
    {
        public HelpDialogViewModel(HelpDialogParameters parameters)
        {
            this.Parameters = parameters;
        }

        public event EventHandler Unloaded;

        public HelpDialogParameters Parameters
        {
            get => this.Get<HelpDialogParameters>();
            private set => this.Set(value);
        }

        public void Load(HelpDialogParameters parameters)
        {
            this.Parameters = parameters;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            this.Unloaded?.Invoke(this, EventArgs.Empty);
        }
    }
}
