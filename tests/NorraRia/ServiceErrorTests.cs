/*
 * Checks how the NorraRia clients react to error statuses from the service, each test on a freshly
 * signed-in CloudSession: a revoked token triggers exactly one refresh, which either lets the call
 * succeed or ends in Unauthorized, and an unknown device yields NotFound with no data.
 */
namespace Tests.NorraRia
{
    using System.Threading;
    using System.Threading.Tasks;
    using global::NorraRia.CloudStorage;
    using global::NorraRia.Common.Net;
    using global::NorraRia.Folders;
    using Xunit;

    /// <summary>
    /// The clients' own handling when the service answers with an error status.
    /// </summary>
    public class ServiceErrorTests : IAsyncLifetime
    {
        private CloudSession session;

        public async Task InitializeAsync() => session = await CloudSession.SignInAsync();

        public async Task DisposeAsync() => await session.DisposeAsync();

        [Fact]
        public async Task RejectedTokenIsRefreshedOnceAndTheCallRepeated()
        {
            // Revoking makes the current token fail, so the first request must refresh, and the
            // token issued by that refresh is accepted.
            session.Service.RevokeTokens();

            var response = await session.Resolve<IFoldersClient>().GetFoldersAsync(CancellationToken.None);

            Assert.False(response.HasError);
            Assert.Equal(1, session.Refreshes);
        }

        [Fact]
        public async Task RejectedTokenThatCannotBeRefreshedIsUnauthorized()
        {
            session.CanRefresh = false;
            session.Service.RevokeTokens();

            var response = await session.Resolve<IFoldersClient>().GetFoldersAsync(CancellationToken.None);

            Assert.Equal((true, ResponseStatus.Unauthorized), (response.HasError, response.Status));
            // Even when refreshing is refused, the client tries exactly once and does not retry in
            // a loop.
            Assert.Equal(1, session.Refreshes);
        }

        [Fact]
        public async Task UnknownDeviceIsNotFound()
        {
            var response = await session.Resolve<ICloudStorageClient>().GetStatusAsync("no-such-device", CancellationToken.None);

            Assert.Equal(ResponseStatus.NotFound, response.Status);
            Assert.Null(response.Data);
        }
    }
}
