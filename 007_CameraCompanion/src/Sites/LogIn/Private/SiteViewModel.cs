/*
 * Wraps a non-null Site for the sites list and exposes its name and id. Two wrappers compare equal
 * only when they have the same runtime type and equal Site objects. ToString returns the name.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Sites.LogIn.Private
{
    internal class SiteViewModel : ViewModelBase
    {
        public SiteViewModel(Site site)
        {
            site.RequiresNotNull();
            Site = site;
        }

        public string Name => Site.Name;

        public string Id => Site.Id;

        public Site Site { get; }

        #region Overrides of Object
        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact type check means a subclass instance never equals a base instance, which
            // keeps Equals symmetric.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((SiteViewModel)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the wrapped Site to match Equals. Site is never null after the constructor,
            // so this is the Site's own hash.
            return Site?.GetHashCode() ?? 0;
        }

        protected bool Equals(SiteViewModel other)
        {
            return Equals(Site, other.Site);
        }

        #endregion


    }
}
