// Stand-in for the maker's Telvonex.UI library (not part of this commit): the base of the behaviors
// that hook an element (AssociatedObject) on Attach and unhook it on Detach. A Blend behavior, so
// that XAML attaches it through Interaction.Behaviors (as the program's views do) and its
// properties take bindings from the element's DataContext.
namespace Telvonex.UI.Mvvm
{
    using System.Windows;
    using System.Windows.Interactivity;

    public abstract class BehaviorBase<T> : Behavior<T>
        where T : DependencyObject
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.Initialize();
        }

        protected override void OnDetaching()
        {
            this.Uninitialize();
            base.OnDetaching();
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void Uninitialize()
        {
        }
    }
}
