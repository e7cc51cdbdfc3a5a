/*
 * Backs an inline editor for the current site's name. The name is loaded from the site service
 * when the view loads. Each edit is compared with the last saved name to decide whether the
 * confirm and cancel controls show. Confirming validates, trims and sends the rename, and editing
 * stays locked during the call. Afterwards the view model adopts whatever name the service reports
 * for the current site. Cancelling restores the last saved name.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.Core.Logging;


namespace CameraCompanion.Sites.Name.Private
{
	internal class NameControlViewModel : ViewModelBase
	{
		private readonly ISiteService siteService;
		private readonly SiteNameValidationRule siteNameValidationRule;
		/// <summary>
		/// Last name known to be saved. IsEditing compares against it, and cancel restores it.
		/// </summary>
		private string currentSiteName;

		public NameControlViewModel(ISiteService siteService)
		{
			this.siteService = siteService;

			IsEditing = false;
			IsEditingEnabled = true;

			ChangeNameCommand = new RelayCommandAsync(ChangeSiteNameAsync);
			CancelCommand = new RelayCommand(UndoChanges);
			siteNameValidationRule = new SiteNameValidationRule(this.siteService);
			
			RegisterValidators(() => SiteName, siteNameValidationRule);
		}
		public ICommand ChangeNameCommand { get; }

		public ICommand CancelCommand { get; }

		public string SiteName
		{
			get => Get<string>();
			set
			{
				Set(value);
				// While a rename is in flight IsEditingEnabled is false, so setting SiteName then
				// never shows the edit controls.
				IsEditing = SiteName != currentSiteName && IsEditingEnabled;
				IsEditingVisibility = IsEditing ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public Visibility IsEditingVisibility
		{
			get => Get<Visibility>();
			set => Set(value);
		}

		public bool IsEditing
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool IsEditingEnabled
		{
			get => Get<bool>();
			set => Set(value);
		}

		public override void OnLoaded()
		{
			base.OnLoaded();
			if (siteService.TryGetCurrentSite(out var currentSite))
			{
				currentSiteName = currentSite.Name;
				SiteName = currentSite.Name;
			}
			IsEditingVisibility = Visibility.Collapsed;
		}

		private async Task ChangeSiteNameAsync()
		{
			if (siteNameValidationRule.Validate(SiteName))
			{
				SiteName = SiteName.Trim();
				Log.Info("ControlEvent - Changed site name to {0}", SiteName);
				IsEditing = false;
				IsEditingEnabled = false;
				IsEditingVisibility = Visibility.Collapsed;

				await siteService.RenameSiteAsync(SiteName);

				if (siteService.TryGetCurrentSite(out var subscribedSite))
				{
					// IF the name was not possible to set on server we need to update UI accordingly
					if (subscribedSite.Name != SiteName)
					{
						SiteName = subscribedSite.Name;
					}
				}

				// This runs after the service's answer, so the baseline matches the name the
				// server actually kept.
				currentSiteName = SiteName;
				IsEditingEnabled = true;
				IsEditingVisibility = Visibility.Collapsed;
			}
		}

		private void UndoChanges()
		{
			SiteName = currentSiteName;
		}
	}
}
