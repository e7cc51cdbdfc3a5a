// Stand-in for the maker's Telvonex.UI library (not part of this commit): the base of the behaviors
// that hook an element (AssociatedObject) on Attach and unhook it on Detach. It is a Blend behavior,
// so XAML attaches it through Interaction.Behaviors and its bindings see the element's DataContext.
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
            if (this.AssociatedObject != null)
            {
                this.Uninitialize();
            }
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void Uninitialize()
        {
        }
    }
}
