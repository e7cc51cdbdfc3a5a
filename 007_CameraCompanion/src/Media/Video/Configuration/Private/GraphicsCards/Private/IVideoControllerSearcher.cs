/*
 * Declares a synchronous listing of video controllers, with System.Management in scope.
 */
using System.Collections.Generic;
using System.Management;

namespace CameraCompanion.Media.Video.Configuration.Private.GraphicsCards.Private
{
    internal interface IVideoControllerSearcher
    {
        IEnumerable<VideoController> ListControllers();
    }
}
