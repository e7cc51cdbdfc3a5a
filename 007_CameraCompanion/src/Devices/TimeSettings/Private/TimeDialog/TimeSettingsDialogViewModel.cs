using System.Windows;
using Common.Help;
using Common.NetUtilities;

namespace CameraCompanion.Devices.TimeSettings.Private.TimeDialog
{
    /// <summary>
    /// The choice between the default time server and one other server for all devices. Opens on
    /// the default server; exactly one of the two must be chosen, and the other server needs a
    /// valid address.
    /// </summary>
    internal class TimeSettingsDialogViewModel : HelpEnabledDialogViewModelBase, ITimeSettingsDialogViewModel
    {
        public TimeSettingsDialogViewModel(IHelpService helpService)
            : base(HelpId.TimeSettingsDialog, helpService)
        {
            this.IsDefaultNtp = true;
            this.RegisterValidators(() => this.IsDefaultNtp, new SelectedValueValidator(() => this.IsCustomNtp));
            this.RegisterValidators(() => this.IsCustomNtp, new SelectedValueValidator(() => this.IsDefaultNtp));
            this.RegisterValidators(() => this.CustomNtpAddress, () => this.IsCustomNtp, new NetworkAddressValidator());
        }

        public bool IsDefaultNtp
        {
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }

        public bool IsCustomNtp
        {
            get { return this.Get<bool>(); }
            set
            {
                if (this.Set(value))
                {
                    this.OnPropertyChanged(nameof(this.WarningVisibility));
                }
            }
        }

        public bool IsAllSameCustomNtp
        {
            get { return this.Get<bool>(); }
            set
            {
                if (this.Set(value))
                {
                    this.OnPropertyChanged(nameof(this.WarningVisibility));
                }
            }
        }

        public string CustomNtpAddress
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Warns that the other server replaces the servers of devices that did not all use it.
        /// </summary>
        public Visibility WarningVisibility => this.IsCustomNtp && !this.IsAllSameCustomNtp ? Visibility.Visible : Visibility.Collapsed;
    }
}
