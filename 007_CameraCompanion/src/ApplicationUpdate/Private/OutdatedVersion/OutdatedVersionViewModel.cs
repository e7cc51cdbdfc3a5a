/*
 * View model for the dialog shown when the running version is below the required minimum. The
 * restart command resolves the restart service lazily on first use, and the Alt+F4 command does
 * nothing. Every unload of the dialog raises the postpone counter, which lowers the
 * remaining-postpones text and finally turns postponing off.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using CameraCompanion.ApplicationUtilities;
using CameraCompanion.Properties;
using CameraCompanion.Session;

namespace CameraCompanion.ApplicationUpdate.Private.OutdatedVersion
{
    internal class OutdatedVersionViewModel : DialogViewModelBase, IOutdatedVersionViewModel
    {
        private const int MaxNumberPostpones = 10;

        private readonly Lazy<IApplicationRestartService> applicationRestartService;
        private readonly ISiteSessionService sessionService;

        private int numberOfPostponesPressed;

        public OutdatedVersionViewModel(Lazy<IApplicationRestartService> applicationRestartService, ISiteSessionService sessionService)
        {
            this.applicationRestartService = applicationRestartService;
            this.sessionService = sessionService;
            RestartApplicationCommand = new RelayCommandAsync(RestartApplicationAsync);
            IgnoreAltF4Command = new RelayCommand(IgnoreAltF4);
            PendingUpdate = false;
        }

        public ICommand RestartApplicationCommand { get; }

        /// <summary>
        /// Needs an active session and at least one of the ten allowed unloads left; after the
        /// tenth unload 10 - 10 = 0, so this becomes false.
        /// </summary>
        public bool IsPostponeAvailable => sessionService.InSession && MaxNumberPostpones - numberOfPostponesPressed > 0;

        /// <summary>
        /// Set to true by the periodic checker when an update is found, and the checker shows this
        /// dialog only while it is true.
        /// </summary>
        public bool PendingUpdate { get; set; }

        public string RemainingPostponeText
        {
            get
            {
                int remaining = MaxNumberPostpones - numberOfPostponesPressed;
                string postponeText = Resources.OutdatedVersionDialog_RemainingPostpones;
                // For example, after three unloads the resource format receives 7.
                return string.Format(CultureInfo.CurrentCulture, postponeText, remaining);
            }
        }

        public ICommand IgnoreAltF4Command { get; }

        public override async Task OnUnloadedAsync()
        {
            // The count rises on every unload, whatever closed the dialog.
            ++numberOfPostponesPressed;
            await base.OnUnloadedAsync();
        }

        private static void IgnoreAltF4()
        {
        }

        private async Task RestartApplicationAsync()
        {
            await applicationRestartService.Value.RestartApplicationAsync().ConfigureAwait(false);
        }
    }
}
