// Stand-in for the maker's Telvonex.UI library (not part of this commit): the view that shows a view
// model; Element is the view's root element (mouse positions and keyboard focus are taken against it).
namespace Telvonex.UI.Mvvm
{
    using System.Windows;

    public interface IView
    {
        IInputElement Element { get; }
    }
}
