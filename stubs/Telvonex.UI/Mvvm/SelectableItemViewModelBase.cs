// Stand-in for the maker's Telvonex.UI library (not part of this commit): the view model base of a selectable item;
// each change of IsSelected raises IsSelectedChanged (Select or Unselect).
namespace Telvonex.UI.Mvvm
{
    using System;

    public abstract class SelectableItemViewModelBase : ViewModelBase, ISelectable
    {
        public event EventHandler<SelectedStateChangedEventArgs> IsSelectedChanged;

        public bool IsSelected
        {
            get => this.Get<bool>();
            set
            {
                if (this.Set(value))
                {
                    this.IsSelectedChanged?.Invoke(this, new SelectedStateChangedEventArgs(value ? SelectionAction.Select : SelectionAction.Unselect));
                }
            }
        }

        public bool IsReadOnly
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }
    }
}
