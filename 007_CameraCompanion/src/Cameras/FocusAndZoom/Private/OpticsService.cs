/*
 * Forwards focus, zoom and autofocus requests for a camera to the optics client wrapper. A
 * VapixException is turned into a logged warning instead of reaching the caller. Failed reads fall
 * back to a neutral result: null positions, or capabilities with both flags false. Before
 * parameters are sent, an afocus or azoom value is divided by OpticsClientParameters.ScaleValue.
 * This reverses the multiplication OpticsSetupSettingsParser applies when it builds the 0 to 100
 * integer settings.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Contracts = Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Optics;
using CameraCompanion.Cameras.ImageSettings;
using CameraCompanion.Cameras.ImageSettings.Private.Groups.OpticsSetup;
using CameraCompanion.Wrappers.Vapix.Optics;

using static System.String;

namespace CameraCompanion.Cameras.FocusAndZoom.Private
{
    internal class OpticsService : IOpticsService, IImageSettingsPersister
    {
        private readonly IOpticsClientWrapper opticsClientWrapper;

        public OpticsService(IOpticsClientWrapper opticsClientWrapper)
        {
            this.opticsClientWrapper = opticsClientWrapper;
        }

        public async Task SetParametersAsync(Camera camera, NameValueCollection parameters, CancellationToken ct)
        {
            Contracts.Parameter.RequiresNotNull(camera);
            Contracts.Parameter.RequiresNotNull(parameters);

            // Only afocus and azoom are rescaled; a collection with neither key is passed through
            // unchanged.
            NameValueCollection handledParameters = HandleFocusOrZoomParameters(parameters);

            try
            {
                await opticsClientWrapper.SetParametersAsync(camera, handledParameters, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to set parameters on {camera}. {e}", e);
            }
        }

        public async Task PerformAutoFocusAsync(Camera camera, CancellationToken ct)
        {
            Contracts.Parameter.RequiresNotNull(camera);

            try
            {
                await opticsClientWrapper.PerformAutoFocusAsync(camera, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to perform auto focus on {camera}. {e}", e);
            }
        }

        public async Task<OpticsSetupPositions> GetOpticsSetupPositionAsync(Camera camera,
            CancellationToken ct)
        {
            Contracts.Parameter.RequiresNotNull(camera);

            try
            {
                return await opticsClientWrapper.GetOpticsSetupPositionAsync(camera, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to retrieve focus and zoom positions for {camera}. {e}", e);
            }

            return null;
        }

        public async Task<OpticsSetupCapabilities> GetOpticSetupCapabilitiesAsync(Camera camera,
            CancellationToken ct)
        {
            try
            {
                return await opticsClientWrapper.GetOpticsSetupCapabilitiesAsync(camera, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to get optical setup capabilities for {camera}, {e}");
            }

            // Report no capabilities when the request failed
            return new OpticsSetupCapabilities(false, false);
        }

        /// <summary>
        /// When afocus is present, only afocus is sent, even if azoom is also given; when only
        /// azoom is present, only azoom is sent. Every other key is dropped in both cases, and a
        /// matched key with a null value yields an empty collection.
        /// </summary>
        private static NameValueCollection HandleFocusOrZoomParameters(NameValueCollection parameters)
        {
            bool parametersHasFocus = parameters.AllKeys.Any(k => k.Equals("afocus", StringComparison.Ordinal));
            bool parametersHasZoom = parameters.AllKeys.Any(k => k.Equals("azoom", StringComparison.Ordinal));

            if (!parametersHasFocus && !parametersHasZoom)
            {
                return parameters;
            }

            string key = parametersHasFocus ? "afocus" : "azoom";
            string value = parameters[key];

            var handledParameters = new NameValueCollection();
            if (value != null)
            {
                // Example: afocus "50" becomes 50 / 100 = 0.5 and is written as "0.5". The
                // invariant culture keeps a dot as the decimal separator in both directions.
                // Non-numeric text makes float.Parse throw, and SetParametersAsync catches only
                // VapixException.
                float scaledValue = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) /
                                    OpticsClientParameters.ScaleValue;
                handledParameters.Add(key, scaledValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            return handledParameters;
        }
    }
}
