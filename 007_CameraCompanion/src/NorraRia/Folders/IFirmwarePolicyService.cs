using System;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Firmware;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Wrappers.Connect.Firmware;

namespace CameraCompanion.NorraRia.Folders
{
    internal interface IFirmwarePolicyService
    {
        Task<bool> SetFirmwarePolicyAsync(string folderId, CancellationToken ct);
    }
}
