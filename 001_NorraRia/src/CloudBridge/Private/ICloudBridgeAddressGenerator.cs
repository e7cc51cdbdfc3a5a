/*
 * Produces a base address for the cloud bridge.
 */
using System;

namespace NorraRia.CloudBridge.Private
{
    internal interface ICloudBridgeAddressGenerator
    {
        Uri GenerateCloudBridgeAddress();
    }
}
