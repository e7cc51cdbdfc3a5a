using System.Collections.Generic;
using System.Collections.Specialized;

namespace CameraCompanion.Configuration.Caching
{
    /// <summary>
    /// Names the device parameters a device cache requests and builds its value from the answer.
    /// </summary>
    public interface IDeviceParameterParser<out T>
    {
        IReadOnlyList<string> RequestParameters { get; }

        T ParseValue(NameValueCollection parameterResponse);
    }
}
