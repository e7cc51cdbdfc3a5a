/*
 * Records telemetry per response type: retry attempts with their wait and exception, and failures.
 */
using System;
using GraphQL;

namespace NorraRia.Vms.Private
{
    internal interface IVmsTelemetryHelper
    {
        void TrackRetryData<T>(int attempt, TimeSpan timeBetween, Exception exception);

        void TrackData<T>(Exception exception);

        void TrackData<T>(GraphQLError[] graphQLErrors);
    }
}
