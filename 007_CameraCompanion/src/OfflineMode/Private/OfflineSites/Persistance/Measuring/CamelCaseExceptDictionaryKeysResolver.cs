/*
 * A Json.NET contract resolver that camel-cases property names but writes dictionary keys exactly
 * as they are, so the key "DeviceId" stays "DeviceId".
 */
using Newtonsoft.Json.Serialization;
using System;

namespace CameraCompanion.OfflineMode.Private.OfflineSites.Persistance.Measuring
{
    internal class CamelCaseExceptDictionaryKeysResolver : CamelCasePropertyNamesContractResolver
    {
        protected override JsonDictionaryContract CreateDictionaryContract(Type objectType)
        {
            JsonDictionaryContract contract = base.CreateDictionaryContract(objectType);
            // This identity function replaces the base resolver's camel-casing of dictionary keys.
            contract.DictionaryKeyResolver = propertyName => propertyName;
            return contract;
        }
    }
}
