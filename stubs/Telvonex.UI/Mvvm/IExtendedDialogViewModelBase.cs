// Stand-in for the maker's Telvonex.UI library (not part of this commit): a dialog view model with
// help and close buttons.
namespace Telvonex.UI.Mvvm
{
    public interface IExtendedDialogViewModelBase : IDialogViewModelBase
    {
    }
}
