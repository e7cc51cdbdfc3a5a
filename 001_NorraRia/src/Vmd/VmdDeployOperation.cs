/*
 * StringEnumConverter writes and reads the deploy outcome by member name rather than by number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace NorraRia.Vmd
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum VmdDeployOperation
    {
        Succeeded,
        Failed,
        NotSupported
    }
}
