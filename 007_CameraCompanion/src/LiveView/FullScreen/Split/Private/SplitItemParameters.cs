using System;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.FullScreen.Private;
using CameraCompanion.Media.StreamProfiles;

namespace CameraCompanion.LiveView.FullScreen.Split.Private
{
    /// <summary>
    /// Individual split item specific parameters, that originates from the mode.
    /// This could technically be added into the mode, but considered as one more abstraction and exposure or "internal properties"... 
    /// </summary>
    internal class SplitItemParameters
    {
        /// <summary>
        /// InitialCamera is optional; when it is null or not among the service's cameras, the tile
        /// starts on the empty camera entry.
        /// </summary>
        public SplitItemParameters(StreamProfileQuality quality, FullScreenWindowCommands fullScreenWindowCommands, uint actualRows, uint actualColumns, uint index, Camera initialCamera = null)
        {
            Parameter.RequiresNotNull( fullScreenWindowCommands);

            InitialCamera = initialCamera;
            Quality = quality;
            Commands = fullScreenWindowCommands;
            ActualRows = actualRows;
            ActualColumns = actualColumns;
            Index = index;
        }

        public Camera InitialCamera
        {
            get;
            private set;
        }

        public StreamProfileQuality Quality
        {
            get;
            private set;
        }

        public FullScreenWindowCommands Commands
        {
            get;
            private set;
        }

        public uint ActualRows { get; }

        public uint ActualColumns { get; }

        /// <summary>
        /// Position of this tile within the ActualRows by ActualColumns grid, passed on to build
        /// the view mode area identity.
        /// </summary>
        public uint Index { get; }
    }
}
