/*
 * Builds a device's settings and maintenance URIs from a base URI, made of the connection's
 * scheme, address and port, combined with relative paths chosen once at construction. Product type
 * PritaRo gets the recorder paths; any other product gets the ACA paths unless AcaInfo is present
 * and reports it is not supported, which selects the classic paths.
 */
namespace CameraCompanion.Devices.Webpage.Private;

using System;
using CameraCompanion.Devices.ProductInfo;
using Telvonex.Core.Contracts;
using CameraCompanion.Common.Constants;
using global::Common.Extensions;

internal class DeviceWebpageService : IDeviceWebpageService
{
    public Uri SettingsUri => new Uri(baseUri, pathProvider.Settings);
    public Uri MaintenanceUri => new Uri(baseUri, pathProvider.Maintenance);

    private readonly Uri baseUri;
    private readonly IDeviceWebpagePathProvider pathProvider;

    public DeviceWebpageService(DeviceWebpageServiceParameters parameters)
    {
        parameters.RequiresNotNull();

        baseUri = new UriBuilder
        {
            Scheme = parameters.ConnectionInfo.ProtocolScheme.GetDescription(),
            Host = parameters.ConnectionInfo.Address,
            Port = (int)parameters.ConnectionInfo.Port
        }.Uri;

        if (parameters.ProductType == ProductType.PritaRo)
        {
            pathProvider = new CompanionRecorderWebpagePathProvider();
        }
        else
        {
            // A null AcaInfo counts as supported through ?? true, so only an explicit Supported of
            // false selects the classic paths.
            if (parameters.AcaInfo?.Supported ?? true)
            {
                pathProvider = new AcaDeviceWebpagePathProvider();
            }
            else
            {
                pathProvider = new ClassicDeviceWebpagePathProvider();
            }
        }
    }

    private interface IDeviceWebpagePathProvider
    {
        public string Settings { get; }
        public string Maintenance { get; }
    }

    private class AcaDeviceWebpagePathProvider : IDeviceWebpagePathProvider
    {
        public string Settings => "/";
        public string Maintenance => "/#settings/system/tools/maintenance";
    }

    private class CompanionRecorderWebpagePathProvider : IDeviceWebpagePathProvider
    {
        public string Settings => "/";
        public string Maintenance => "/#settings/system/manage/maintenance";
    }

    private class ClassicDeviceWebpagePathProvider : IDeviceWebpagePathProvider
    {
        public string Settings => "/operator/basic.shtml";
        public string Maintenance => "/admin/maintenance.shtml";
    }
}
