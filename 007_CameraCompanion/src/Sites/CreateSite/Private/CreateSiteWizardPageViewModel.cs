/*
 * View model behind the create-site wizard step, collecting a site name and an organization and
 * copying them into the shared setup result when the user moves forward. The constructor registers
 * one validation rule per property, and the base class's validation decides whether the page may
 * continue. A name suggested by the site service fills the name field when the page loads without
 * a valid name, and again each time the page is entered going forward. Going back keeps what the
 * user typed.
 */
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Properties;
using CameraCompanion.SetupWizard;
using CameraCompanion.Wizard;
using Common.Help;
using Common.Mediating;

namespace CameraCompanion.Sites.CreateSite.Private
{
    internal sealed class CreateSiteWizardPageViewModel : WizardPageBase<SetupConfigurationResult>, ICreateSiteWizardPageViewModel
    {
        private readonly ISiteService siteService;

        public CreateSiteWizardPageViewModel(IMediator mediator, ISiteService siteService) : base(mediator)
        {
            this.siteService = siteService;

            RegisterValidators(() => SiteName,
                new SiteNameValidationRule(siteService));
            RegisterValidators(() => Organization,
                new SiteOrganizationValidationRule());
        }

        public override HelpId HelpId => HelpId.SetupWizardCreateSite;

        public override string PageTitle => Resources.WizardPage_CreateSite_Title;

        public string SiteName
        {
            get => Get<string>();
            set => Set(value);
        }

        public string Organization
        {
            get => Get<string>();
            set => Set(value);
        }

        protected override string GuideText => Resources.WizardPage_CreateSite_GuideText;

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Keeps an already valid name, such as one the user entered, instead of overwriting it
            // with a new suggestion.
            if (IsValid(() => SiteName))
                return;

            SiteName = siteService.SuggestNewSiteName();
        }

        protected override Task OnActivatedAsync(WizardDirection direction)
        {
            if (direction == WizardDirection.Backwards)
                return Task.CompletedTask;

            SiteName = siteService.SuggestNewSiteName();
            return Task.CompletedTask;
        }

        protected override void OnNavigateForward()
        {
            // Runs on forward navigation, so the values reach the shared result only when the user
            // leaves this step forwards.
            ConfigurationResult.SiteName = SiteName;
            ConfigurationResult.Organization = Organization;
        }

        protected override bool OnValidate()
        {
            // The organization rule accepts null so an untouched field shows no error, but the
            // page still cannot pass until an organization is entered.
            return Organization != null && base.OnValidate();
        }
    }
}
