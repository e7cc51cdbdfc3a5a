/*
 * Asynchronously reads a camera's image settings into a ParameterTree for the parsers.
 */
using System.Threading.Tasks;
using Telvonex.Vapix.Param.ParameterDefinitions;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal interface IImageSettingsParameterTreeRetriever
    {
        Task<ParameterTree> RetrieveAsync(Camera camera);
    }
}
