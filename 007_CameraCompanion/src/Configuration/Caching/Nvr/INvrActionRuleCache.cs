/*
 * Gets a device's action rules from a cache, asynchronously and keyed by serial number, as a
 * read-only collection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common;
using Telvonex.Core.DependencyInjection;
using Telvonex.Vapix.ActionRules;

namespace CameraCompanion.Configuration.Caching.Nvr
{
    internal interface INvrActionRuleCache
    {
        Task<IReadOnlyCollection<ActionRule>> GetAsync(SerialNumber serial);
    }
}
