using System.Collections.Generic;
using System.Collections.Specialized;

namespace CameraCompanion.Configuration.Caching
{
    /// <summary>
    /// Names the parameters a camera cache requests for one video source and builds its value
    /// from the answer.
    /// </summary>
    public interface ICameraParameterParser<out T>
    {
        IReadOnlyList<string> GetRequestParameters(uint videoSourceIndex);

        T ParseValue(NameValueCollection parameterResponse, uint videoSourceIndex);
    }
}
