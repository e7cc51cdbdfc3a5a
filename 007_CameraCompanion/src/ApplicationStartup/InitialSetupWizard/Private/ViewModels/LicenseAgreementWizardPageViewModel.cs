using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using CameraCompanion.Properties;
using Common.Help;
using Common.Mediating;
using Common.OS;
using Common.Telemetry;
using CameraCompanion.Wizard;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard.Private.ViewModels
{
    /// <summary>
    /// Implements <see cref="ILicenseAgreementWizardPageViewModel"/>.
    /// </summary>
    internal class LicenseAgreementWizardPageViewModel : WizardPageBase<InitialSetupConfigurationResult>, ILicenseAgreementWizardPageViewModel
    {
        /// <summary>
        /// This is our current hash for the license agreement.
        /// This should be used to determine wheter we should show the license agreement when the file changes.
        /// When updating the hash, make sure to add a new one to the versioning!
        /// Edit Hash without releasing new version:
        /// Replace this string with new hash, but also update those below
        /// Edit Hash and release a new version:
        /// Tag the current HashWhenVersioningChanged1 to HashWhenVersioningChanged2...
        /// ... and then add a new HashWhenVersioningChanged1 with the new value.
        /// </summary>
        private const string HashWhenVersioningChanged1 = "FXmxOtmliPkuEWjNc9//cM2kitLc9WEVdX9A1bn6sJU=";

        private const string HashWhenVersioningChanged2 = "A/TCWg2ZUdtNGXxRNUbOuO+Z6j2hheAJOiKAunaTtC4=";

        private static readonly IImmutableList<(string hashWhenCompanionWasUpdated,
            string lastKnownHashInTheOtherVersion)> LicenseAgreementFormatChanges =
            ImmutableArray.Create((HashWhenVersioningChanged1, HashWhenVersioningChanged2));


        private readonly IRegistryService registryService;
        private readonly ILicenseAgreementHashProvider licenseAgreementHashProvider;

        /// <summary>
        /// This holds the hash computed on activation and is written back on forward navigation. It
        /// stays null if hashing failed, but the page is skipped in that case.
        /// </summary>
        private string hash;
        private bool hasNavigatedForward;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseAgreementWizardPageViewModel" /> class.
        /// </summary>
        /// <param name="registryService">Registry service.</param>
        /// <param name="licenseAgreementHashProvider">The provider for hashes for our license agreement.</param>
        /// <param name="mediator">Mediator.</param>
        public LicenseAgreementWizardPageViewModel(IRegistryService registryService, ILicenseAgreementHashProvider licenseAgreementHashProvider, IMediator mediator)
            : base(mediator)
        {
            this.registryService = registryService;
            this.licenseAgreementHashProvider = licenseAgreementHashProvider;
            hasNavigatedForward = false;
        }

        // Must not use readonly string because of resource updates to VCC language
        /// <inheritdoc />
        public override string PageTitle => Resources.LicenseAgreement_Title;

        /// <summary>
        /// Gets or sets a value indicating whether the license agreement has been loaded.
        /// </summary>
        public bool IsLicenseAgreementLoaded
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user has accepted the license agreement.
        /// </summary>
        public bool IsAgreementAccepted
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether the agreement is an update from a previous license agreement.
        /// </summary>
        public bool LicenseAgreementIsUpdated
        {
            get => Get<bool>();
            private set => Set(value);
        }
        /// <inheritdoc />
        public override HelpId HelpId => global::Common.Help.HelpId.ParentPaths;

        /// <inheritdoc />
        protected override Task OnActivatedAsync(WizardDirection direction)
        {
            if (hasNavigatedForward)
            {
                IsSkipped = false;
                return Task.CompletedTask;
            }

            // The reset is needed because activation can happen more than once. Only the
            // int-migration path and the string-mismatch path set it back to true.
            LicenseAgreementIsUpdated = false;

            var lastShownHashObject = registryService.ReadApplicationKey(RegistryKeyHelper.LicenseAgreementShown);
            if (!licenseAgreementHashProvider.TryGetHash(out var hash))
            {
                Track.Event(TelemetryCategory.ExceptionsApplication, TelemetryLabel.LicenseAgreementFileNotFound);
                IsSkipped = true;
                return Task.CompletedTask;
            }

            // The field is set before any early return, so OnNavigateForward persists the hash of
            // the file the user actually saw.
            this.hash = hash;

            // This must stay in step with ShouldShowLicenseAgreementPage in the retriever.
            if (lastShownHashObject is int)
            {
                // This is to handle migration to this new way of doing things. If we canÂ´t find a string, we will show our stored randomized int
                // Meaning: Repopulate all old (much smaller license file) to the new way of having an ASCII file for our license agreement.
                // We will have value or representation for all previous formats until they are outdated. Hence we remove the check for this when
                // we know we do no longer have any old int formats out there.
                if ((hash == HashWhenVersioningChanged1 || hash == HashWhenVersioningChanged2))
                {
                    // if the hash in our current version is part of our format changes, we repopulate the input to our string type.
                    registryService.WriteToApplicationKey(RegistryKeyHelper.LicenseAgreementShown, hash);
                    IsSkipped = true;
                    return Task.CompletedTask;
                }

                LicenseAgreementIsUpdated = true;
                IsSkipped = false;
                return Task.CompletedTask;
            }

            // A null key or a value of an unexpected type shows the page as a first-time
            // agreement, with LicenseAgreementIsUpdated left false.
            var lastShownHash = lastShownHashObject as string;
            if (lastShownHash == null)
            {
                IsSkipped = false;
                return Task.CompletedTask;
            }

            // Could not find change in format, accept string without asking again.
            if (LicenseAgreementFormatChanges.Any(change => change.hashWhenCompanionWasUpdated == lastShownHash && change.lastKnownHashInTheOtherVersion == hash))
            {
                IsSkipped = true;
                return Task.CompletedTask;
            }

            LicenseAgreementIsUpdated = lastShownHash != hash;
            IsSkipped = lastShownHash == hash;
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        protected override bool OnValidate()
        {
            // Both loading and acceptance are required. Acceptance alone does not allow navigation
            // before the document has loaded.
            return IsLicenseAgreementLoaded && IsAgreementAccepted && base.OnValidate();
        }

        /// <inheritdoc />
        protected override void OnNavigateForward()
        {
            if (hasNavigatedForward)
            {
                return;
            }

            // Writing the current hash as a string also replaces any older int value.
            registryService.WriteToApplicationKey(RegistryKeyHelper.LicenseAgreementShown, hash);
            hasNavigatedForward = true;
        }
    }
}
