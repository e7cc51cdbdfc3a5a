/*
 * Returns, asynchronously, an immutable list of ActionRule objects for the device identified by a
 * SerialNumber.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using Telvonex.Vapix.ActionRules;
using Common;

namespace CameraCompanion.Recordings.ActionRules
{
    internal interface IActionRuleCache
    {
        Task<IImmutableList<ActionRule>> GetActionRulesAsync(SerialNumber serialNumber);
    }
}
