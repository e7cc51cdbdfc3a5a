// Stand-in for the maker's Telvonex.UI library (not part of this commit): the view model base of a selectable item.
namespace Telvonex.UI.Mvvm
{
    public abstract class SelectableItemViewModelBase : ViewModelBase, ISelectable
    {
        public bool IsSelected
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }
    }
}
