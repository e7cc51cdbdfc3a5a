/*
 * Builds the dependency container that the NorraRia clients are resolved from, and is itself the
 * provider those clients ask for: every service address points at the CloudServiceStandIn, and the
 * bearer token comes from it. SignInAsync is the only way to create a session, and it must finish
 * before Resolve is used. RefreshAsync counts its calls and, while CanRefresh is true, swaps in a
 * fresh token, so tests can see how often a client asked for a refresh and decide whether the
 * refresh succeeds.
 */
namespace Tests.NorraRia
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http.Headers;
    using System.Reflection;
    using System.Threading.Tasks;
    using Autofac;
    using CloudService;
    using global::NorraRia;
    using global::NorraRia.Common.Net;
    using global::NorraRia.Vms;
    using Telvonex.Core.DependencyInjection;

    /// <summary>
    /// The cloud service stand-in with the NorraRia clients made as the program makes them: an
    /// Autofac scan of the assemblies (SingleInstance types as singletons), plus what the program
    /// supplies — the service addresses, pointed at the stand-in, and the signed-in session's token.
    /// </summary>
    public sealed class CloudSession : IAccessTokenHeaderProvider, IOpenIdConnectRefreshService, IEnvironmentProvider, IProductHeaderProvider, IAsyncDisposable
    {
        /// <summary>
        /// Built once in SignInAsync; both Resolve and DisposeAsync need it to be set.
        /// </summary>
        private IContainer container;

        private CloudSession()
        {
        }

        public CloudServiceStandIn Service { get; private set; }

        public string Token { get; set; }

        /// <summary>
        /// Read by RefreshAsync to decide whether a new token is issued and what result is
        /// reported.
        /// </summary>
        public bool CanRefresh { get; set; } = true;

        public int Refreshes { get; private set; }

        public string BaseAddressFormat => Service.BaseAddressFormat;

        public string VapixServiceAddress => Service.Address.ToString();

        public string WebRtcServiceAddress => Service.Address.ToString();

        public string CompanionStorageServiceAddress => Service.Address.ToString();

        public string InDeviceDiagnosticsServiceAddress => Service.Address.ToString();

        public string VmsApiAddress => Service.Address + "vms/graphql";

        public string ConnectEnvironment => "test";

        public string TokenizerServiceAddress => Service.Address.ToString();

        public string ProductName => "Tests";

        public string ProductVersion => "1.0";

        /// <summary>Starts the stand-in and signs in: the session holds a token the service gave.</summary>
        public static async Task<CloudSession> SignInAsync()
        {
            var session = new CloudSession { Service = await CloudServiceStandIn.StartAsync() };
            session.Token = session.Service.IssueToken();

            var assemblies = new[] { Assembly.Load("Telvonex.Core"), Assembly.Load("NorraRia") };
            var builder = new ContainerBuilder();
            // Each scanned type that is neither single-instance nor excluded gives a new instance
            // per resolve, and ExternallyOwned keeps Autofac from disposing those instances.
            builder.RegisterAssemblyTypes(assemblies).Where(t => !IsSingleInstance(t) && !IsExcluded(t)).AsSelf().AsImplementedInterfaces().ExternallyOwned();
            builder.RegisterAssemblyTypes(assemblies).Where(IsSingleInstance).AsSelf().AsImplementedInterfaces().SingleInstance();
            // The session registers itself for its four provider interfaces; ExternallyOwned stops
            // the container's disposal from disposing the session again while it is already
            // disposing the container.
            builder.RegisterInstance(session).As<IAccessTokenHeaderProvider, IOpenIdConnectRefreshService, IEnvironmentProvider>().As<IProductHeaderProvider>().ExternallyOwned();
            session.container = builder.Build();
            return session;
        }

        public T Resolve<T>() => container.Resolve<T>();

        /// <summary>
        /// Both header forms are absent while Token is null; otherwise they carry Bearer followed
        /// by the token.
        /// </summary>
        public KeyValuePair<string, string>? TryGetHeader() =>
            Token == null ? null : new KeyValuePair<string, string>("Authorization", "Bearer " + Token);

        public bool TryGetHeader(out AuthenticationHeaderValue authenticationHeaderValue)
        {
            authenticationHeaderValue = Token == null ? null : new AuthenticationHeaderValue("Bearer", Token);
            return authenticationHeaderValue != null;
        }

        /// <summary>
        /// Counts every call, including a refused one, and returns CanRefresh as the result.
        /// </summary>
        public Task<bool> RefreshAsync()
        {
            Refreshes++;
            if (CanRefresh)
            {
                Token = Service.IssueToken();
            }

            return Task.FromResult(CanRefresh);
        }

        /// <summary>
        /// The container is disposed first, so the clients it owns are gone before the service they
        /// call stops.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await container.DisposeAsync();
            await Service.DisposeAsync();
        }

        /// <summary>
        /// A type counts as single-instance when it, or any interface it implements, carries
        /// SingleInstanceAttribute; because inherit is false, only attributes declared directly on
        /// the type are read.
        /// </summary>
        private static bool IsSingleInstance(Type type) =>
            HasAttribute<SingleInstanceAttribute>(type) || type.GetInterfaces().Any(HasAttribute<SingleInstanceAttribute>);

        private static bool IsExcluded(Type type) => HasAttribute<ExcludeRegistrationAttribute>(type);

        private static bool HasAttribute<T>(Type type) => type.GetCustomAttributes(false).Any(a => a is T);
    }
}
