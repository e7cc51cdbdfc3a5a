/*
 * Wraps one graphics card for display in the hardware decoding list, with a selectable flag and a
 * command that hands the card to the decoding service as the chosen adapter. Its label gains a
 * recommended marker when it is the first card in the list and an Intel or NVIDIA card.
 */
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Media.Video.Configuration.Private.GraphicsCards;
using CameraCompanion.Properties;

namespace CameraCompanion.Media.Video.Configuration.Private
{
    internal class GraphicsCardViewModel : ViewModelBase
    {
        private readonly bool isFirstGraphicsCard;
        private readonly GraphicsCard graphicsCard;
        private readonly string name;

        public GraphicsCardViewModel(bool isFirstGraphicsCard, GraphicsCard graphicsCard, IHardwareDecodingService hardwareDecodingService)
        {
            Parameter.RequiresNotNull(graphicsCard);
            Parameter.RequiresNotNull(hardwareDecodingService);

            this.isFirstGraphicsCard = isFirstGraphicsCard;
            this.graphicsCard = graphicsCard;
            Id = graphicsCard.AdapterId;
            name = graphicsCard.Name;
            // The command captures the card and the service, so running it stores this card's
            // adapter id through SetDecodingGraphicsCard.
            SelectCommand = new RelayCommand(() => hardwareDecodingService.SetDecodingGraphicsCard(graphicsCard));
        }

        public uint Id { get; private set; }
        
        public string Name => IsRecommended ? Resources.HardwareDecoding_Recommended.FormatUI(name) : name;
        
        public bool IsSelected
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public ICommand SelectCommand { get; private set; }

        private bool IsRecommended => isFirstGraphicsCard && (graphicsCard.IsIntel() || graphicsCard.IsNvidia());
    }
}
