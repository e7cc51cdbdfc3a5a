using System;
using System.Linq;

namespace CameraCompanion.Sites.CreateSite
{
    /// <summary>
    /// This is needed because we can't use the microsoft messenger. And we need an event that goes from a low level project
    /// to one that is higher up in the hierarchy(BTU level).
    /// </summary>
    public interface ICreateSiteEventService
    {
        /// <summary>
        /// Raised when a site has been created.
        /// </summary>
        event EventHandler SiteCreated;
        /// <summary>
        /// Raises SiteCreated.
        /// </summary>
        void InvokeEvent();
    }
}
