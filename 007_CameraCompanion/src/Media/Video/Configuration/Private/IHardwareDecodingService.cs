using System.Collections.Generic;
using System.Threading.Tasks;
using CameraCompanion.Media.Video.Configuration.Private.GraphicsCards;

namespace CameraCompanion.Media.Video.Configuration.Private
{
    /// <summary>
    /// Hardware decoding can only be enabled where IsHardwareDecodingSupported is true.
    /// </summary>
    internal interface IHardwareDecodingService
    {
        /// <summary>
        /// Is hardware decoding supported on this device?
        /// </summary>
        bool IsHardwareDecodingSupported { get; }
        
        /// <summary>
        /// The current setting of HWDecoding from the <see cref="VideoSettingService"/>
        /// </summary>
        bool IsHardwareDecodingEnabled { get; set; }

        /// <summary>
        /// Returns <see cref="GraphicsCardViewModel"/> for graphics card that supports hardware decoding.
        /// </summary>
        Task<IEnumerable<GraphicsCardViewModel>> GetGraphicsCardViewModelsAsync();

        /// <summary>
        /// Updates the default graphics card setting.
        /// </summary>
        /// <param name="graphicsCard">Graphics card to configure.</param>
        void SetDecodingGraphicsCard(GraphicsCard graphicsCard);
    }
}
