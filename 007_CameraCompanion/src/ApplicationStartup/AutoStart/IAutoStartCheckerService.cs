using System.Collections.Generic;
using System.Xml.Linq;

namespace CameraCompanion.ApplicationStartup.AutoStart
{
    /// <summary>
    /// Gives the settings group elements, each keyed by a site id attribute, that say whether a
    /// site starts in full screen.
    /// </summary>
    internal interface IAutoStartCheckerService
    {
        IEnumerable<XElement> GetAcc4GroupTags();
    }
}
