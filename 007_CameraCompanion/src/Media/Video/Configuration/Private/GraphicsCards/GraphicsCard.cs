/*
 * Holds one enabled video adapter as an id and a display name, with vendor tests used for ordering
 * and recommendation. Each test upper-cases the name with invariant culture and looks for the
 * vendor word anywhere in it, so "GeForce by Nvidia" counts as NVIDIA.
 */
using System;
using System.Globalization;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Media.Video.Configuration.Private.GraphicsCards
{
    internal class GraphicsCard
    {
        private const string Intel = "INTEL";
        private const string Nvidia = "NVIDIA";
        private const string Ati = "ATI";
        private const string AdapterIdHexFormat = "X4";

        public GraphicsCard(uint adapterId, string name)
        {
            Parameter.RequiresNotNullOrWhiteSpace(name);

            Name = name;
            AdapterId = adapterId;
        }

        public uint AdapterId { get; private set; }
        
        public string Name { get; private set; }
        
        public bool IsIntel()
        {
            return Name.ToUpperInvariant().Contains(Intel);
        }

        public bool IsNvidia()
        {
            return Name.ToUpperInvariant().Contains(Nvidia);
        }

        public bool IsAti()
        {
            return Name.ToUpperInvariant().Contains(Ati);
        }

        public override string ToString()
        {
            string adapterIdString = AdapterId.ToString(AdapterIdHexFormat, CultureInfo.InvariantCulture);
            // The id is printed as at least four upper-case hex digits, so adapter 0x1A named
            // "Card" prints as "{001A, Card}".
            return $"{{{string.Format(CultureInfo.InvariantCulture, "{0}, {1}", adapterIdString, Name)}}}";
        }
    }
}
