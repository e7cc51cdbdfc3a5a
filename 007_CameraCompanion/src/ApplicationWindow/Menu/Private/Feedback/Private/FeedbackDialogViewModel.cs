/*
 * View model for the feedback dialog. It offers two fixed feedback categories, information and
 * error, holds the selected category and the typed message, and registers validators for both.
 */
using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Properties;
using Common.Help;

namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
	internal class FeedbackDialogViewModel : HelpEnabledDialogViewModelBase, IFeedbackDialogViewModel
	{
		public FeedbackDialogViewModel(IHelpService helpService)
			: base(HelpId.FeedbackDialog, helpService)
		{
			this.FeedbackItems = new List<FeedbackItem>
			{
				new FeedbackItem(FeedbackCategory.Information, Resources.FeedbackItem_InfoTitle, Resources.FeedbackItem_InfoDescription),
				new FeedbackItem(FeedbackCategory.Error, Resources.FeedbackItem_ErrorTitle, Resources.FeedbackItem_ErrorDescription)
			};

			// The message validator is registered together with a condition that is true only once
			// a category has been chosen.
			this.RegisterValidators(() => this.Message, () => this.CurrentItem != null, new FeedbackValidator());
			this.RegisterValidators(() => this.CurrentItem, new FeedbackCategoryValidator());
		}

		public IEnumerable<FeedbackItem> FeedbackItems
		{
			get { return this.Get<IEnumerable<FeedbackItem>>(); }
			private set { this.Set(value); }
		}

		public FeedbackItem CurrentItem
		{
			get { return this.Get<FeedbackItem>(); }
			set
			{
				this.Set(value);

				// Clearing the selection while the message is blank re-raises change notifications
				// for every property, so the dependent validation and bindings refresh.
				if (string.IsNullOrWhiteSpace(this.Message) && this.CurrentItem == null)
				{
					this.NotifyAllPropertiesChanged();
				}
			}
		}

		public bool IsMessageEmpty => string.IsNullOrWhiteSpace(this.Message);

		public string Message
		{
			get { return this.Get<string>(); }
			set
			{
				this.Set(value);
				// Notifying all properties on each message change is what refreshes
				// IsMessageEmpty, which raises no notification of its own.
				this.NotifyAllPropertiesChanged();
			}
		}
	}
}
