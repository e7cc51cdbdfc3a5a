/*
 * Holds the callbacks that cancel or complete the wizard. Both are required, are rejected if null,
 * and are never invoked by this class itself.
 */
using System;
using Telvonex.Core.Contracts;

namespace CameraCompanion.SetupWizard
{
	internal class WizardExecuteActions
	{
		public WizardExecuteActions(Action cancelWizardAction, Action completeWizardAction)
		{
			Parameter.RequiresNotNull(cancelWizardAction);
			Parameter.RequiresNotNull(completeWizardAction);

			CancelWizardAction = cancelWizardAction;
			CompleteWizardAction = completeWizardAction;
		}

		public Action CancelWizardAction { get; }
		public Action CompleteWizardAction { get;  }
	}
}
