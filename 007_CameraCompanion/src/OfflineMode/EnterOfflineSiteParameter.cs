/*
 * Wraps a single Action, stored as given and never reassigned, as a parameter object.
 */
using System;

namespace CameraCompanion.OfflineMode
{
    public class EnterOfflineSiteParameter
    {
        public EnterOfflineSiteParameter(Action enterSiteAction)
        {
            EnterSiteAction = enterSiteAction;
        }

        public Action EnterSiteAction { get; }
    }
}
