/*
 * Reads the image source count from a device parameter set and treats more than one source as a
 * multi-port device.
 */
namespace CameraCompanion.Devices.Parameters.Private
{
    using System.Collections.Specialized;

    using JetBrains.Annotations;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix.Parameters;

    internal class VapixParametersParser : IVapixParametersParser
    {
        public bool IsMultiplePortDevice([NotNull] NameValueCollection parameters)
        {
            int? count = GetVideoSourceCount(parameters);
            // A null count compares as false, so unreadable or invalid counts give false, as does
            // a count of 1.
            return count > 1;
        }

        public int? GetVideoSourceCount([NotNull] NameValueCollection parameters)
        {
            if (!int.TryParse(parameters[ImageSource.NbrOfSources], out int count))
            {
                Log.Error(
                    "Could not parse parameter: {0}",
                    ImageSource.NbrOfSources);
                return null;
            }

            // Zero or negative counts are rejected like unparseable ones, so callers only ever see
            // null or a positive number.
            if (count <= 0)
            {
                Log.Error(
                    "Invalid video source count: {0}",
                    ImageSource.NbrOfSources);
                return null;
            }

            return count;
        }
    }
}
