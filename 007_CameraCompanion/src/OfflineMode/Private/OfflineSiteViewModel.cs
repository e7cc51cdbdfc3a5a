/*
 * Holds an offline site's name and id for display. Both must be non-blank and are set only in the
 * constructor, and ToString returns the name, so anything showing the object as text shows the
 * site name.
 */
namespace CameraCompanion.OfflineMode.Private
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.UI.Mvvm;

    internal class OfflineSiteViewModel : ViewModelBase
    {
        public OfflineSiteViewModel(string name, string id)
        {
            Parameter.RequiresNotNullOrWhiteSpace(name);
            Parameter.RequiresNotNullOrWhiteSpace(id);

            this.Name = name;
            this.Id = id;
        }

        public string Name
        {
            get => this.Get<string>();
            // The setter is private, so the value can only be assigned in the constructor, through
            // the base class's Get and Set store.
            private set => this.Set(value);
        }

        public string Id
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
