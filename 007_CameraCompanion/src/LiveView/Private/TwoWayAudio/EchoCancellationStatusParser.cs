/*
 * Reads from a device's parameter response whether echo cancelling is enabled. It requests the
 * wildcard parameter for all audio sources but reads only audio source 0. The result is true only
 * when that value equals "yes" in any letter case, so a missing value gives false.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using CameraCompanion.Configuration.Caching;
using Telvonex.Vapix;
using Parameters = Telvonex.Vapix.Parameters;

namespace CameraCompanion.LiveView.Private.TwoWayAudio
{
    internal class EchoCancellationStatusParser : IDeviceParameterParser<bool>
    {
        private const string Enabled = "yes";
        private static readonly string[] RequestParametersInternal = { Parameters.AudioSource.A_All.DynamicProcessing.EchoCancellingEnabled };

        public IReadOnlyList<string> RequestParameters => RequestParametersInternal;

        public bool ParseValue(NameValueCollection parameterResponse)
        {
            // A null response is rejected before lookup.
            Parameter.RequiresNotNull(parameterResponse);
            var val = parameterResponse[Parameters.AudioSource.A(0).DynamicProcessing.EchoCancellingEnabled];

            return val != null && val.EqualsIgnoreCase(Enabled);
        }
    }
}
