// Stand-in for the maker's Telvonex.UI library (not part of this commit): the base of the behaviors
// that hook an element (AssociatedObject) on Attach and unhook it on Detach. A Blend behavior, so
// that a view attaches it in XAML through Interaction.Behaviors (its bindings take the element's
// data context).
namespace Telvonex.UI.Mvvm
{
    using System.Windows;
    using System.Windows.Interactivity;

    public abstract class BehaviorBase<T> : Behavior<T>
        where T : DependencyObject
    {
        public new T AssociatedObject => base.AssociatedObject;

        protected override void OnAttached()
        {
            this.Initialize();
        }

        protected override void OnDetaching()
        {
            this.Uninitialize();
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void Uninitialize()
        {
        }
    }
}
