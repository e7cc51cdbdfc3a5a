/*
 * Builds the requests that manage stream profiles: a name-value request to add a profile or to
 * update the one at an index on a device, and the list of parameters to read.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Common;
using Telvonex.Core.Contracts;
using Telvonex.Core.Extensions.Collections;
using Telvonex.Vapix.Parameters.Properties;
using Telvonex.Vapix.StreamProfiles;

namespace CameraCompanion.Media.StreamProfiles.Private
{
    internal interface IStreamProfileRequestBuilder
    {
        NameValueCollection MakeAddStreamProfileRequest(StreamProfile profile);

        IList<string> MakeListStreamProfileParametersRequest();

        NameValueCollection MakeUpdateStreamProfileRequest(SerialNumber serialNumber, string index, StreamProfile profile);

        /// <summary>
        /// Turns the application's stream profile into the library's stream profile type, which has
        /// the same name and so is written with its full namespace.
        /// </summary>
        Telvonex.Vapix.StreamProfiles.StreamProfile ConvertStreamProfile(StreamProfile streamProfile);
    }
}
