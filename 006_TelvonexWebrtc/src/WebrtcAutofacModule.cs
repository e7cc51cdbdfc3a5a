/*
 * Autofac module that maps each WebRTC and proxy interface to its implementation.
 */
using Autofac;

using Telvonex.Webrtc.Private;
using Telvonex.Webrtc.Private.Parsers;
using Telvonex.Webrtc.Proxy;
using Telvonex.Webrtc.Proxy.Private;

namespace Telvonex.Webrtc
{
    public class WebrtcAutofacModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // InstancePerDependency gives every resolve a new instance, so services, sessions and
            // tunnels are never shared between connections through this container.
            builder.RegisterType<WebrtcSignalingService>().As<IWebrtcSignalingService>().InstancePerDependency();
            builder.RegisterType<IncomingMessageParser>().As<IIncomingMessageParser>().InstancePerDependency();
            builder.RegisterType<TcpConnectionHandler>().As<ITcpConnectionHandler>().InstancePerDependency();
            builder.RegisterType<TcpWebrtcProxy>().As<ITcpWebrtcWebProxy>().InstancePerDependency();
            builder.RegisterType<Session>().As<ISession>().InstancePerDependency();
            builder.RegisterType<HttpTunnel>().As<IHttpTunnel>().InstancePerDependency();
        }
    }
}
