/*
 * Mediator message holding a navigation direction and a configuration result; WizardPageBase
 * publishes one whenever a page's forward or backward navigation goes ahead.
 */
using Common.Mediating;

namespace CameraCompanion.Wizard.Private
{
    internal class WizardNavigationNotification : IMediatorData
    {
        public WizardNavigationNotification(WizardDirection direction, IConfigurationResult configurationResult)
        {
            Direction = direction;
            ConfigurationResult = configurationResult;
        }

        public WizardDirection Direction { get; }

        public IConfigurationResult ConfigurationResult { get; }
    }
}
