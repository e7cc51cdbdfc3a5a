namespace Common.NetUtilities.AddressAvailability.Private
{
    using global::System.Net.NetworkInformation;
    using global::System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    /// <summary>
    /// Maps a 200 ms ping to Available or Unavailable. A PingException yields Unknown rather than
    /// an error.
    /// </summary>
    internal class AddressAvailabilityService : IAddressAvailabilityService
    {
        private const int PingTimeoutMs = 200;

        public Task<AvailabilityResult> IsAddressAvailableAsync(string address)
        {
            Parameter.RequiresNotNull(address);

            return Log.Context(async () =>
            {
                Log.Info($"Checking availablility for {address}.");

                AvailabilityResult availability;
                try
                {
                    var ping = new Ping();
                    // Any non-success reply, including a timeout after 200 ms, is reported as
                    // Unavailable. Slow hosts may therefore read as unavailable.
                    var reply = await ping.SendPingAsync(address, PingTimeoutMs);

                    availability = reply.Status == IPStatus.Success ? AvailabilityResult.Available : AvailabilityResult.Unavailable;
                }
                catch (PingException e)
                {
                    Log.Warn($"Failed to ping {address}. {e}.");
                    availability = AvailabilityResult.Unknown;
                }

                Log.Info($"Availablility for {address} is {availability}.");
                return availability;
            });
        }
    }
}
