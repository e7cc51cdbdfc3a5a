/*
 * Sets process-wide HTTP defaults: up to 100 connections per host, no Expect: 100-continue, Nagle
 * off, and certificate checks by the container's IHttpsCertificateValidator, which must already be
 * registered.
 */
using System.Net;
using Autofac;
using CameraCompanion.Common.Net;

namespace CameraCompanion.ApplicationStartup.Services.Private
{
    internal static class ServicePointManagerConfigurator
    {
        public static void Do(IContainer container)
        {
            ServicePointManager.DefaultConnectionLimit = 100;
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.UseNagleAlgorithm = false;
            ServicePointManager.ServerCertificateValidationCallback = container.Resolve<IHttpsCertificateValidator>().CertificateCallback;
        }
    }
}
