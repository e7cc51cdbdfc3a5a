// Stand-in for the maker's Telvonex.UI library (not part of this commit): the base of the behaviors
// that hook an element (AssociatedObject) on Attach and unhook it on Detach. A Blend behavior, so
// views attach it through Interaction.Behaviors and its bindings take the element's data context.
namespace Telvonex.UI.Mvvm
{
    using System.Windows;

    public abstract class BehaviorBase<T> : System.Windows.Interactivity.Behavior<T>
        where T : DependencyObject
    {
        public new T AssociatedObject => base.AssociatedObject;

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
