/*
 * Keeps the hardware decoding choice, an enabled flag and a selected adapter id, seeded from the
 * stored setting and written back together whenever either changes. It also builds, once per
 * instance, the card view models for the settings list. Cards are deduplicated by adapter id and
 * sorted Intel first and ATI last. They are then wrapped so the first may be marked recommended,
 * and one of them is preselected. Each view model's select command calls back into
 * SetDecodingGraphicsCard here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Media.Video.Configuration.Private.GraphicsCards;
using Common.Settings;
using static System.Environment;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Media.Video.Configuration.Private
{
    internal class HardwareDecodingService : IHardwareDecodingService
    {
        private readonly IHardwareDecodingSetting hardwareDecodingSetting;
        private readonly IGraphicsCardService graphicsCardService;
        private readonly Lazy<Task<IEnumerable<GraphicsCardViewModel>>> lazyGraphicsCardViewModels;
        private bool isHardwareDecodingEnabled;
        private uint selectedDecodingCardAdapterId;

        public HardwareDecodingService(IHardwareDecodingSetting hardwareDecodingSetting, IGraphicsCardService graphicsCardService)
        {
            this.hardwareDecodingSetting = hardwareDecodingSetting;
            this.graphicsCardService = graphicsCardService;
            isHardwareDecodingEnabled = hardwareDecodingSetting.Value.IsEnabled;
            selectedDecodingCardAdapterId = hardwareDecodingSetting.Value.AdapterId;
            lazyGraphicsCardViewModels = new Lazy<Task<IEnumerable<GraphicsCardViewModel>>>(ListGraphicsCardViewModelsAsync, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
        }

        public bool IsHardwareDecodingEnabled
        {
            get { return isHardwareDecodingEnabled; }
            set 
            {
                isHardwareDecodingEnabled = value;
                // Both fields go into each new setting value, so changing the flag keeps the
                // chosen adapter.
                hardwareDecodingSetting.Value = new HardwareDecodingSerializable {IsEnabled = isHardwareDecodingEnabled, AdapterId = selectedDecodingCardAdapterId };
            }
        }

        /// <summary>
        /// Hardware decoding is offered only when the process runs as 64-bit.
        /// </summary>
        public bool IsHardwareDecodingSupported => Is64BitProcess;

        public Task<IEnumerable<GraphicsCardViewModel>> GetGraphicsCardViewModelsAsync()
        {
            Info("Getting graphics card view models.");

            // The lazy task is built once, so every caller, including repeated view loads, gets
            // the same view model instances.
            return lazyGraphicsCardViewModels.Value;
        }

        public void SetDecodingGraphicsCard(GraphicsCard graphicsCard)
        {
            Parameter.RequiresNotNull(graphicsCard);
            Info("Selected hardware decoding graphics card: {0}", graphicsCard);

            selectedDecodingCardAdapterId = graphicsCard.AdapterId;

            hardwareDecodingSetting.Value = new HardwareDecodingSerializable
            {
                IsEnabled = isHardwareDecodingEnabled, 
                AdapterId = selectedDecodingCardAdapterId
            };
        }

        private async Task<IEnumerable<GraphicsCardViewModel>> ListGraphicsCardViewModelsAsync()
        {
            List<GraphicsCard> cards = new List<GraphicsCard>(await GetUniqueGraphicsCardsAsync());
            GraphicsCardSorter sorter = new GraphicsCardSorter();
            // Negating the sorter reverses its ascending order, so Intel cards lead, then NVIDIA,
            // then other vendors, with ATI cards last. Within a vendor, names run in reverse order
            // ignoring case.
            cards.Sort((x, y) => -1 * sorter.Compare(x, y));
            IEnumerable<GraphicsCardViewModel> graphicsCardViewModels = CreateGraphicsCardViewModels(cards);
            graphicsCardViewModels = SetDefaultSelection(graphicsCardViewModels);

            return graphicsCardViewModels;
        }

        private async Task<IEnumerable<GraphicsCard>> GetUniqueGraphicsCardsAsync()
        {
            IEnumerable<GraphicsCard> graphicsCards = await graphicsCardService.GetGraphicsCardsAsync();

            List<GraphicsCard> uniqueCards = new List<GraphicsCard>();

            foreach (GraphicsCard item in graphicsCards)
            {
                // The first card seen for an adapter id wins: for ids 0x1234, 0x1234 and 0x5678,
                // the list keeps the first and third.
                if (uniqueCards.Exists(item2 => item2.AdapterId == item.AdapterId))
                {
                    continue;
                }

                uniqueCards.Add(item);
            }
            return uniqueCards.AsEnumerable();
        }

        private IEnumerable<GraphicsCardViewModel> CreateGraphicsCardViewModels(IEnumerable<GraphicsCard> graphicsCards)
        {
            var isFirstGraphicsCard = true;

            foreach (var graphicsCard in graphicsCards)
            {
                // Only the first card after sorting gets true, which allows the recommended label
                // for an Intel or NVIDIA card.
                yield return new GraphicsCardViewModel(isFirstGraphicsCard, graphicsCard, this);
                isFirstGraphicsCard = false;
            }
        }

        private IEnumerable<GraphicsCardViewModel> SetDefaultSelection(IEnumerable<GraphicsCardViewModel> graphicsCardViewModels)
        {
            // ToList creates each view model once. The iterator above would build new instances on
            // every enumeration and lose the IsSelected flag set below.
            List<GraphicsCardViewModel> viewModels = graphicsCardViewModels.ToList();

            if (!viewModels.Any())
            {
                return viewModels;
            }

            // The stored adapter is selected if it is still present; otherwise the first card is.
            // For example, a saved id that is no longer installed falls back to the top-sorted
            // card.
            GraphicsCardViewModel selectedGraphicsCard =
                viewModels.FirstOrDefault(card => card.Id == selectedDecodingCardAdapterId) ??
                viewModels.First();

            selectedGraphicsCard.IsSelected = true;
            // The fallback id is kept only in memory; it reaches the stored setting with the next
            // flag or card change.
            selectedDecodingCardAdapterId = selectedGraphicsCard.Id;
            return viewModels;
        }
    }
}
