/*
 * Raises SiteCreated with empty event args whenever InvokeEvent is called; it does nothing when
 * there is no handler.
 */
using System;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Sites.CreateSite
{
    [SingleInstance]
    public class CreateSiteEventService : ICreateSiteEventService
    {
        public event EventHandler SiteCreated;
        public void InvokeEvent()
        {
            SiteCreated?.Invoke(this, EventArgs.Empty);
        }
    }
}
