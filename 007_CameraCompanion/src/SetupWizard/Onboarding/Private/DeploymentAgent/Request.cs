/*
 * Immutable pair of a target URI and body text that the builder produces and the client posts; the
 * URI is required and the payload defaults to empty.
 */
using System;
using Telvonex.Core.Contracts;

namespace CameraCompanion.SetupWizard.Onboarding.Private.DeploymentAgent
{
    internal sealed class Request
    {
        public Request(Uri uri, string payload = "")
        {
            Parameter.RequiresNotNull(uri, nameof(uri));

            Uri = uri;
            Payload = payload;
        }

        public Uri Uri { get; }
        public string Payload { get; }
    }
}
