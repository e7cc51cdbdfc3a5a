using CameraCompanion.Cameras;

namespace CameraCompanion.Media.Video
{
    /// <summary>
    /// This class should not be directly used to create a view model. It is meant to be magically created with Dependency Injection
    /// by the VideoControl view, to be set as the DataContext.
    /// 
    /// Views get created automatically without using factories, so in order to create a ViewModel we need to pass it to the
    /// View we create as constructor parameter. This factory then becomes neccessary, since we have no way to accomplish that
    /// ourselves any other way (like with a dependency container.)
    /// 
    /// Circular dependencies in the constructor will cause Dependency Injection to throw errors (ViewModel > View > ViewModel)
    /// </summary>
    internal interface IVideoControlViewModelFactory
    {
        /// <summary>
        /// Creates from full parameters; the other overloads take only a camera id.
        /// </summary>
        IVideoControlViewModel Create(VideoControlViewModelParameters parameters);

        IVideoControlViewModel Create(CameraId cameraId);

        /// <summary>
        /// Same as Create(CameraId), but the control starts at low quality.
        /// </summary>
        IVideoControlViewModel CreateWithLowQuality(CameraId cameraId);
    }
}
