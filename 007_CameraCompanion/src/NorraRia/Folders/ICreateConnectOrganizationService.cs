using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using CameraCompanion.Common.Service;
using CameraCompanion.Wrappers.Connect.Folders;

namespace CameraCompanion.NorraRia.Folders
{
    internal interface ICreateConnectOrganizationService
    {
        Task<ServiceResponse<string>> CreateOrganizationAsync(string name, CancellationToken ct);
    }
}
