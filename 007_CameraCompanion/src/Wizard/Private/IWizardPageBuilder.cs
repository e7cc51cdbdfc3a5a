/*
 * Builds, for a wizard type, a guide string and an ordered immutable list of pages.
 */
namespace CameraCompanion.Wizard.Private
{
    using System.Collections.Immutable;

    internal interface IWizardPageBuilder
    {
        (string Guide, IImmutableList<IWizardPage> Pages) CreatePages(WizardType type);
    }
}
