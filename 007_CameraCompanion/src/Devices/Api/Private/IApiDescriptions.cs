/*
 * Answers whether an API, named by key, is present for a given minimum System.Version.
 */
using System;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Devices.Api.Private
{
    /// <summary>
    /// Implemented by ApiDescriptions.
    /// </summary>
    internal interface IApiDescriptions
    {
        bool HasApi(string apiKey, System.Version minVersion);
    }
}
