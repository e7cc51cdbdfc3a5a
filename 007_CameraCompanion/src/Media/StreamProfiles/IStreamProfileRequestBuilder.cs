using System.Collections.Generic;
using System.Collections.Specialized;
using Common;
using Telvonex.Core.Extensions.Collections;
using Telvonex.Vapix.Parameters.Properties;
using Telvonex.Vapix.StreamProfiles;

namespace CameraCompanion.Media.StreamProfiles
{
    internal interface IStreamProfileRequestBuilder
    {
        NameValueCollection MakeAddStreamProfileRequest(StreamProfile profile);

        IList<string> MakeListStreamProfileParametersRequest();

        NameValueCollection MakeUpdateStreamProfileRequest(SerialNumber serialNumber, string index, StreamProfile profile);

        Telvonex.Vapix.StreamProfiles.StreamProfile ConvertStreamProfile(StreamProfile streamProfile);

        string BuildStreamProfileParameters(StreamProfile profile);
    }
}
