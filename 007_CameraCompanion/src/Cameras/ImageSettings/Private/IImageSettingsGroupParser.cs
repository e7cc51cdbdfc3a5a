/*
 * Turns a parameter tree into one settings group of type T for an image source, using the group
 * info cache.
 */
using CameraCompanion.Cameras.ImageSettings.Private.GroupInfo;
using Telvonex.Vapix.Param.ParameterDefinitions;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal interface IImageSettingsGroupParser<out T>
    {
        T Parse(ParameterTree parameterTree, ImageSourceIndex imageSourceIndex, IGroupInfoCache groupInfoCache);
    }
}
