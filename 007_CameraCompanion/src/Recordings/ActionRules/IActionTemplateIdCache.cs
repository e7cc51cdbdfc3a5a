/*
 * Returns, asynchronously, a device's action template ids as an immutable list of strings, looked
 * up by SerialNumber.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Recordings.ActionRules
{
    internal interface IActionTemplateIdCache
    {
        Task<IImmutableList<string>> GetActionTemplateIdsAsync(SerialNumber serialNumber);
    }
}
