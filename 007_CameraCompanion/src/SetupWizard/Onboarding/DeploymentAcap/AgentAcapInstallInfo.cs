/*
 * Holds the agent installer's file name, checksum and download URI unchanged after construction;
 * AgentAcapInfoBuilder fills it from the matching installer entry.
 */
using System;
using CameraCompanion.Devices.Applications.Acaps;

namespace CameraCompanion.SetupWizard.Onboarding.DeploymentAcap
{
    internal sealed class AgentAcapInstallInfo : AcapInstallInfo
    {
        public AgentAcapInstallInfo(string fileName, string checksum, Uri uri)
            : base(true)
        {
            FileName = fileName;
            Checksum = checksum;
            Uri = uri;
        }

        internal Uri Uri { get; }

        internal string Checksum { get; }

        internal override string FileName { get; }
    }
}
