/*
 * Backs the hardware decoding settings view: a switch mapped onto the decoding service's enabled
 * flag, and a list of selectable cards filled when the view loads. The card list is shown only
 * while decoding is on and more than one card is present. The whole section collapses when the
 * service reports no support.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Media.Video.Configuration.Private
{
    internal class HardwareDecodingViewModel : ViewModelBase
    {
        private readonly IHardwareDecodingService hardwareDecodingService;

        public HardwareDecodingViewModel(IHardwareDecodingService hardwareDecodingService)
        {
            this.hardwareDecodingService = hardwareDecodingService;
            GraphicsCards = new ObservableCollection<GraphicsCardViewModel>();
        }

        public ObservableCollection<GraphicsCardViewModel> GraphicsCards { get; private set; }

        public bool IsUsingHardwareDecoding
        {
            get => hardwareDecodingService.IsHardwareDecodingEnabled;

            set
            {
                Log.Info("Control Event - Hardware decoding set to: {0}", value);
                hardwareDecodingService.IsHardwareDecodingEnabled = value;
                // Refreshes every binding, since IsGraphicsCardSelectionVisible depends on this
                // flag.
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsShowingCardSelectionWhenLoaded
        {
            get => Get<bool>();
            private set => Set(value);
        }
        
        public bool IsGraphicsCardSelectionVisible => hardwareDecodingService.IsHardwareDecodingEnabled && GraphicsCards.Count > 1;
        
        public Visibility HardwareDecodingVisibility => hardwareDecodingService.IsHardwareDecodingSupported ? Visibility.Visible : Visibility.Collapsed;

        public override async Task OnLoadedAsync()
        {
            // Clearing first keeps repeated loads from adding the same cached view models twice.
            GraphicsCards.Clear();
            foreach (var graphicsCardViewModel in await hardwareDecodingService.GetGraphicsCardViewModelsAsync())
            {
                GraphicsCards.Add(graphicsCardViewModel);
            }

            // Records the state at load time only; later toggles change
            // IsGraphicsCardSelectionVisible but not this value.
            IsShowingCardSelectionWhenLoaded = IsUsingHardwareDecoding && GraphicsCards.Count > 1;
            NotifyAllPropertiesChanged();
            await base.OnLoadedAsync();
        }
    }
}
