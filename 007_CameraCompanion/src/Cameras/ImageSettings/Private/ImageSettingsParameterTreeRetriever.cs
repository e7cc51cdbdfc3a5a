/*
 * Fetches the parameter definitions every image settings group needs for a camera's video source.
 * Paths from all registered providers are flattened into one list and requested in a single call.
 * If that call fails with a protocol error, each path is requested on its own and the successful
 * results are merged into one tree, with rejected paths skipped. Other VAPIX failures are logged
 * and rethrown by RetrieveAsync.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Parameter = Telvonex.Core.Contracts.Parameter;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Param.ParameterDefinitions;
using Common.Extensions;
using CameraCompanion.Devices;
using CameraCompanion.Wrappers.Vapix.Param;
using System.Threading;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal class ImageSettingsParameterTreeRetriever : IImageSettingsParameterTreeRetriever
    {
        private readonly IEnumerable<IImageSettingsParameterPaths> imageSettingsParameterPaths;
        private readonly IParamClientWrapper paramClientWrapper;

        public ImageSettingsParameterTreeRetriever(
            IEnumerable<IImageSettingsParameterPaths> imageSettingsParameterPaths,
            IParamClientWrapper paramClientWrapper)
        {
            this.imageSettingsParameterPaths = imageSettingsParameterPaths;
            this.paramClientWrapper = paramClientWrapper;
        }

        public async Task<ParameterTree> RetrieveAsync(Camera camera)
        {
            Parameter.RequiresNotNull(camera);

            try
            {
                var parameters = GetParameterList((ImageSourceIndex)camera.VideoSourceIndex);
                return await GetParameterTreeAsync(camera.Device, parameters);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to get parameter definitions for {camera}, {e}");
                // Rethrown so the caller decides how to handle a camera whose definitions cannot
                // be fetched.
                throw;
            }
        }

        private IReadOnlyList<string> GetParameterList(ImageSourceIndex imageSourceIndex)
        {
            // Keeps provider order and does not remove duplicate paths.
            return imageSettingsParameterPaths
                .Select(provider => provider.GetAllParameterPaths(imageSourceIndex))
                .SelectMany(p => p)
                .ToReadOnlyList();
        }

        private async Task<ParameterTree> GetParameterTreeAsync(Device device, IReadOnlyList<string> parameters)
        {
            try
            {
                return await GetParameterDefinitionsAsync(device, parameters);
            }
            catch (VapixProtocolException)
            {
                Log.Info($"Failed to get parameter definitions, trying again with separate requests.");

                // The single combined request failed, so fall back to one request per path.
                return await GetParameterTreesSeparatelyAsync(device, parameters);
            }
        }

        private Task<ParameterTree> GetParameterDefinitionsAsync(Device device, IReadOnlyList<string> parameters)
        {
            return paramClientWrapper.GetParameterDefinitionsAsync(device, parameters, CancellationToken.None);
        }

        private async Task<ParameterTree> GetParameterTreesSeparatelyAsync(Device device, IEnumerable<string> parameters)
        {
            // Stays null if every per-path request fails, so the method can return null.
            ParameterTree combinedParameterTree = null;

            foreach (var parameter in parameters)
            {
                var parameterTree = await GetParameterDefinitionsAsync(device, parameter);

                if (parameterTree == null)
                {
                    continue;
                }

                if (combinedParameterTree == null)
                {
                    // The first successful tree becomes the base; each later tree contributes only
                    // the first child of its root, e.g. for paths A, B, C with A rejected, B's
                    // tree is the base and C's first root child is appended.
                    combinedParameterTree = parameterTree;
                    continue;
                }

                var rootNode = parameterTree.RootNode.Children.FirstOrDefault();

                if (rootNode != null)
                {
                    combinedParameterTree.RootNode.Children.Add(rootNode);
                }
            }

            return combinedParameterTree;
        }

        private async Task<ParameterTree> GetParameterDefinitionsAsync(Device device, string parameter)
        {
            try
            {
                return await paramClientWrapper.GetParameterDefinitionsAsync(device, parameter, CancellationToken.None);
            }
            catch (VapixProtocolException)
            {
                // A protocol error for one path is treated as that parameter being absent;
                // returning null makes the loop skip it.
                Log.Warn($"Protocol error when getting parameter {parameter}, possibly it's missing.");
                return null;
            }
        }
    }
}
