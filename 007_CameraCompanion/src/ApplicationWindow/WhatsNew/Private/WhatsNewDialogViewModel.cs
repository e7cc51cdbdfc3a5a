/*
 * View model for the What's New dialog: it picks the title and release-notes address by whether a
 * preview build is running, exposes the page to display, and on OK hands that page to the service
 * so its features count as seen.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Common.FeatureToggling;
using CameraCompanion.Properties;

namespace CameraCompanion.ApplicationWindow.WhatsNew.Private
{
    internal sealed class WhatsNewDialogViewModel : DialogViewModelBase, IWhatsNewDialogViewModel
    {
        private readonly IWhatsNewService whatsNewService;
        
        public WhatsNewDialogViewModel(WhatsNewPage pageToShow, IWhatsNewService whatsNewService, IFeatureToggleService featureToggleService)
        {
            Parameter.RequiresNotNull(pageToShow);

            this.whatsNewService = whatsNewService;

            DialogTitle = featureToggleService.IsRunningPreview 
                ? Properties.Resources.WhatsNew_Preview_Title 
                : Properties.Resources.WhatsNew_Title;

            ReleaseNotesUri = featureToggleService.IsRunningPreview
                ? "https://download.companion.example/preview/relnote.txt"
                : "https://download.companion.example/relnote.txt";

            PageToShow = pageToShow;
        }

        public WhatsNewPage PageToShow
        {
            get => Get<WhatsNewPage>();
            private set => Set(value);
        }

        public string DialogTitle
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string ReleaseNotesUri
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <summary>
        /// Only the OK path is overridden, so closing any other way leaves the stored seen list
        /// untouched; an empty page writes nothing there either.
        /// </summary>
        protected override bool OnOk()
        {
            //Mark all features on the page as already shown to user.
            whatsNewService.UpdateShownFeatures(PageToShow);
            return base.OnOk();
        }
    }
}
