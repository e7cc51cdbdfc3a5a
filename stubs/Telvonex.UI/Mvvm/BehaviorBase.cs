// Stand-in for the maker's Telvonex.UI library (not part of this commit): the base of the behaviors
// that hook an element (AssociatedObject) on Attach and unhook it on Detach.
namespace Telvonex.UI.Mvvm
{
    using System;
    using System.Windows;

    public abstract class BehaviorBase<T> : DependencyObject
        where T : DependencyObject
    {
        public T AssociatedObject { get; private set; }

        public void Attach(T associatedObject)
        {
            if (this.AssociatedObject != null)
            {
                throw new InvalidOperationException("The behavior is already attached.");
            }

            this.AssociatedObject = associatedObject ?? throw new ArgumentNullException(nameof(associatedObject));
            this.Initialize();
        }

        public void Detach()
        {
            if (this.AssociatedObject == null)
            {
                return;
            }

            this.Uninitialize();
            this.AssociatedObject = null;
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void Uninitialize()
        {
        }
    }
}
