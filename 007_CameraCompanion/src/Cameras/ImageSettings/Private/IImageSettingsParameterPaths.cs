/*
 * Base for path providers: returns every parameter path for an image source as an immutable list.
 */
using System.Collections.Immutable;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal interface IImageSettingsParameterPaths
    {
        IImmutableList<string> GetAllParameterPaths(ImageSourceIndex imageSourceIndex);
    }
}
