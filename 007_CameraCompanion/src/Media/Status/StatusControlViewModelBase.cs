/*
 * Holds the Status and IsWaiting values, stored through ViewModelBase Get and Set, that only
 * derived view models may change.
 */
namespace CameraCompanion.Media.Status
{
	using Telvonex.UI.Mvvm;

	internal class StatusControlViewModelBase : ViewModelBase
	{
		public bool IsWaiting
		{
			get { return Get<bool>(); }
			protected set { Set(value); }
		}

		public CameraStatusBase Status
		{
			get { return Get<CameraStatusBase>(); }
			protected set { Set(value); }
		}
	}
}
