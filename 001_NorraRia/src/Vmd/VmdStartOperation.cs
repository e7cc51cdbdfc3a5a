/*
 * Start outcomes also travel by name, for example "NotApplicable".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace NorraRia.Vmd
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum VmdStartOperation
    {
        Succeeded,
        Failed,
        NotApplicable
    }
}
