/*
 * Base view model for one wizard page, typed by the configuration result class the page works on.
 * ActivateAsync stores the result handed in before running the subclass activation hook, and
 * ConfigurationResult casts it to the page's own type, giving null if the types differ.
 * NavigateForward and NavigateBackward let a subclass veto the move and react to it, then publish
 * a WizardNavigationNotification with the direction and the current result through the mediator.
 */
using System;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using CameraCompanion.Wizard.Private;
using Common.Help;
using Common.Mediating;

namespace CameraCompanion.Wizard
{
    internal abstract class WizardPageBase<TConfigurationResult> : ViewModelBase, IWizardPage
    where TConfigurationResult : class, IConfigurationResult, new()
    {
        private readonly IMediator mediator;

        protected WizardPageBase(IMediator mediator)
        {
            this.mediator = mediator;
            NextButtonText = Properties.Resources.Common_Next;
        }

        public string FormattedGuideText => GuideText?.FormatUI();

        public string NextButtonText
        {
            get => Get<string>();
            protected set => Set(value);
        }

        /// <summary>
        /// Calls Validate on every read instead of caching the answer.
        /// </summary>
        public bool CanNavigateToNext => Validate();

        public virtual bool CanNavigateToPrevious => true;

        public abstract string PageTitle { get; }

        public virtual bool WarnOnClose { get; protected set; }
        /// <summary>
        /// Set by ActivateAsync, so it stays null until the page is first activated unless a
        /// subclass assigns it.
        /// </summary>
        public IConfigurationResult BasicConfigurationResult { get; protected set; }

        public bool IsSkipped
        {
            get => Get<bool>();
            protected set => Set(value);
        }

        protected virtual string GuideText => null;

        internal TConfigurationResult ConfigurationResult => BasicConfigurationResult as TConfigurationResult;

        public async Task ActivateAsync(IConfigurationResult configurationResult, WizardDirection direction)
        {
            BasicConfigurationResult = configurationResult;
            await OnActivatedAsync(direction);
        }

        /// <summary>
        /// Gives the wizard a fresh result of this page's type through the parameterless
        /// constructor that the type constraint requires.
        /// </summary>
        public virtual IConfigurationResult CreateDefaultConfigurationResult() => new TConfigurationResult();

        public void NavigateForward()
        {
            // When ShouldNavigateForward returns false, nothing happens: no hook runs and no
            // notification is sent.
            if (ShouldNavigateForward())
            {
                OnNavigateForward();
                // The hook runs before publishing, so a result it updates or replaces is the one
                // sent.
                mediator.NotifyNewData(new WizardNavigationNotification(WizardDirection.Forward, ConfigurationResult));
            }
        }

        public void NavigateBackward()
        {
            if (ShouldNavigateBackward())
            {
                OnNavigateBackward();
                mediator.NotifyNewData(new WizardNavigationNotification(WizardDirection.Backwards, ConfigurationResult));
            }
        }

        public abstract HelpId HelpId { get; }

        public virtual void Dispose()
        {
        }

        protected virtual void OnNavigateForward()
        {
        }

        protected virtual void OnNavigateBackward()
        {
        }

        protected virtual bool ShouldNavigateForward() => true;

        protected virtual bool ShouldNavigateBackward() => true;

        protected virtual Task OnActivatedAsync(WizardDirection direction) => Task.CompletedTask;
    }
}
