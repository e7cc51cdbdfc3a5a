/*
 * Signals that an image settings group's parameters could not be parsed.
 */
using System;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal class ImageSettingsParseException : Exception
    {
        public ImageSettingsParseException(string message) : base(message)
        { }
    }
}
