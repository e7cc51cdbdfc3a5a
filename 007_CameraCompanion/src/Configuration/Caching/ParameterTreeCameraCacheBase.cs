/*
 * Camera-keyed cache filled from a device parameter tree. The same parser gives the parameter
 * paths to request for a video source index and turns the tree returned for that index into the
 * cached value.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Param.ParameterDefinitions;
using CameraCompanion.Cameras;

namespace CameraCompanion.Configuration.Caching
{
    public abstract class ParameterTreeCameraCacheBase<T> : CameraCacheBase<T>, IParameterTreeCameraCache
	{
		private readonly ICameraParameterTreeParser<T> parser;

		protected ParameterTreeCameraCacheBase(ICameraParameterTreeParser<T> parser)
		{
			this.parser = parser;
		}

        public IReadOnlyList<string> GetParameterPaths(uint videoSourceIndex)
        {
            return this.parser.GetParameterPaths(videoSourceIndex);
        }
        
        /// <summary>
        /// A null tree is rejected. The tree is parsed for the given video source, and the value is
        /// stored under the camera id through the base overload.
        /// </summary>
        public void UpdateCachedValue(CameraId cameraId, ParameterTree parameterTree, uint videoSourceIndex)
		{
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(parameterTree);

			var value = this.parser.ParseValue(parameterTree, videoSourceIndex);
			this.UpdateCachedValue(cameraId, value);
		}
	}
}
