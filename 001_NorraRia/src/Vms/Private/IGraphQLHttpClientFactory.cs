/*
 * Makes a GraphQL client for one endpoint, given a product name and version.
 */
using System;
using GraphQL.Client.Abstractions;

namespace NorraRia.Vms.Private
{
    internal interface IGraphQLHttpClientFactory
    {
        IGraphQLClient Create(Uri endpoint, string productName, string productVersion);
    }
}
