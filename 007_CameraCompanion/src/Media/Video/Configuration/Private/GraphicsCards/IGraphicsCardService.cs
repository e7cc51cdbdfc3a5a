/*
 * Declares asynchronous retrieval of the machine's graphics cards as an enumerable.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CameraCompanion.Media.Video.Configuration.Private.GraphicsCards
{
    internal interface IGraphicsCardService
    {
        Task<IEnumerable<GraphicsCard>> GetGraphicsCardsAsync();
    }
}
