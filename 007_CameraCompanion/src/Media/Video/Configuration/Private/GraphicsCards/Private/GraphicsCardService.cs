/*
 * Lists the machine's usable graphics cards once per instance and shares the result. The first
 * call to GetGraphicsCardsAsync starts the controller search on a thread-pool task, and later
 * calls get the same task, so the search is not repeated. Controllers without adapter RAM, with
 * adapter id 0, without a name or not enabled are dropped before cards are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Media.Video.Configuration.Private.GraphicsCards.Private
{
    [SingleInstance]
    internal class GraphicsCardService : IGraphicsCardService
    {
        private readonly IVideoControllerSearcher videoControllerSearcher;
        private readonly Lazy<Task<IEnumerable<GraphicsCard>>> lazyGraphicsCards;

        public GraphicsCardService(IVideoControllerSearcher videoControllerSearcher)
        {
            this.videoControllerSearcher = videoControllerSearcher;
            // ExecutionAndPublication lets only one thread run the factory, so concurrent first
            // callers still share one search task.
            lazyGraphicsCards = new Lazy<Task<IEnumerable<GraphicsCard>>>(ListGraphicsCardsAsync, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
        }

        public Task<IEnumerable<GraphicsCard>> GetGraphicsCardsAsync()
        {
            return lazyGraphicsCards.Value;
        }

        private Task<IEnumerable<GraphicsCard>> ListGraphicsCardsAsync()
        {
            Info("Listing graphics cards");

            return Task.Run(() => ListGraphicsCards());
        }

        private IEnumerable<GraphicsCard> ListGraphicsCards()
        {
            IEnumerable<VideoController> devices = videoControllerSearcher.ListControllers();
            
            // ToList runs the filters once, so the log line and the returned sequence see the same
            // cards.
            List<GraphicsCard> graphicsCards = devices
                .Where(videoController => videoController.AdapterRam != null)
                .Where(videoController => videoController.AdapterId != 0)
                .Where(videoController => videoController.Name != null)
                .Where(videoController => videoController.IsEnabled)
                .Select(videoController => new GraphicsCard(videoController.AdapterId, videoController.Name)).ToList();
            
            Info("Graphics cards found: {0}", string.Join(",", graphicsCards.Select(item => item.ToString())));
            return graphicsCards.AsEnumerable();
        }
    }
}
