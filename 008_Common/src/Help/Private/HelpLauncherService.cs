/*
 * Shows the help dialog in its own window on a separate STA thread with its own dispatcher. The
 * first ShowHelp creates the view model through the injected factory and starts that thread. Later
 * calls activate the existing window and load the new parameters into it. A non-null
 * helpDialogViewModel means a help window is open; the view model's Unloaded event clears it. When
 * the main window closes, the help window is closed through the help thread's dispatcher.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Themes;
using Telvonex.UI.Controls.HelpViewer;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Themes;
using Common.Localization;

namespace Common.Help.Private
{
    internal class HelpLauncherService : IHelpLauncherService
    {
        /// <summary>
        /// Pack URI format for the dialog theme resources; {0} receives the current theme name.
        /// </summary>
        private const string ThemesDialogDirectory = "pack://application:,,,/RalreNor;component/Themes/{0}.Dialogs.xaml";

        private readonly ILanguageService languageService;
        private readonly IThemeService themeService;
        private readonly Func<HelpDialogParameters, IHelpDialogViewModel> helpDialogProvider;

        private Thread helpThread;
        /// <summary>
        /// Assigned on the help thread, so other threads touch it only through that thread's
        /// dispatcher.
        /// </summary>
        private Window helpWindow;

        private IHelpDialogViewModel helpDialogViewModel;

        public HelpLauncherService(ILanguageService languageService, IThemeService themeService,
            Func<HelpDialogParameters, IHelpDialogViewModel> helpDialogProvider)
        {
            this.languageService = languageService;
            this.themeService = themeService;
            this.helpDialogProvider = helpDialogProvider;
        }

        public void ShowHelp(HelpDialogParameters parameters)
        {
            Parameter.RequiresNotNull(parameters);

            // A null view model means no help window is open, so a new one is launched; otherwise
            // the existing one is reused.
            if (helpDialogViewModel == null)
            {
                LaunchHelpViewer(parameters);
            }
            else
            {
                ActivateHelpViewer(parameters);
            }
        }

        private void LaunchHelpViewer(HelpDialogParameters parameters)
        {
            helpDialogViewModel = helpDialogProvider(parameters);
            helpDialogViewModel.Unloaded += HelpUnloaded;

            Application.Current.MainWindow.Closing += OnApplicationExit;
            ShowOnOwnThread<HelpDialog>(helpDialogViewModel);
        }

        private void ActivateHelpViewer(HelpDialogParameters parameters)
        {
            // FromThread returns null if the help thread has no dispatcher yet or any more; the
            // request is then dropped and the parameters are not loaded.
            Dispatcher dispatcher = Dispatcher.FromThread(helpThread);
            if (dispatcher != null)
            {
                dispatcher.BeginInvoke(new Action(() => helpWindow.Activate()));
                // Load runs on the calling thread, not on the help thread.
                helpDialogViewModel.Load(parameters);
            }
        }

        private void HelpUnloaded(object sender, EventArgs e)
        {
            // The Closing unsubscription is only posted to the main dispatcher, so it happens
            // after this method has already cleared the view model.
            UnsubscribeToMainWindowClosing();

            helpDialogViewModel.Unloaded -= HelpUnloaded;
            helpDialogViewModel = null;
        }

        private void UnsubscribeToMainWindowClosing()
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (Application.Current.MainWindow != null)
                    {
                        Application.Current.MainWindow.Closing -= OnApplicationExit;
                    }
                }));
            }
        }

        /// <summary>
        /// Closes the help window but does not cancel the main window's closing.
        /// </summary>
        private void OnApplicationExit(object sender, CancelEventArgs cancelEventArgs)
        {
            CloseHelpViewer();
        }

        private void CloseHelpViewer()
        {
            Dispatcher dispatcher = Dispatcher.FromThread(helpThread);
            if (dispatcher != null)
            {
                dispatcher.BeginInvoke(new Action(() => helpWindow.Close()));
            }
        }

        /// <summary>
        /// WPF windows need an STA thread. The thread builds the window, shows it and then pumps
        /// messages until the window's Unloaded event shuts its dispatcher down, which ends the
        /// thread.
        /// </summary>
        private void ShowOnOwnThread<TWindow>(IWindowViewModelBase viewModel) where TWindow : Window, new()
        {
            Parameter.RequiresNotNull(viewModel);

            helpThread = new Thread(() =>
            {
                InitializeLanguageSettings();

                // The theme name is put into the pack URI with invariant formatting, then applied
                // to help viewer resources before the window is created.
                Uri themeUri = new Uri(string.Format(CultureInfo.InvariantCulture, ThemesDialogDirectory, themeService.CurrentTheme));
                HelpViewerResourcesExtension.SetTheme(themeUri);

                helpWindow = new TWindow {DataContext = viewModel};

                // Override close command with one that only closes the window
                viewModel.CloseCommand = new RelayCommand(helpWindow.Close);

                helpWindow.Show();
                // InvokeShutdown makes Dispatcher.Run below return, so the thread ends once the
                // window unloads.
                helpWindow.Unloaded += (sender, e) => helpWindow.Dispatcher.InvokeShutdown();

                // Blocks here, running this thread's message loop.
                Dispatcher.Run();
            });

            // The apartment state must be set before Start.
            helpThread.SetApartmentState(ApartmentState.STA);
            helpThread.Start();
        }

        private void InitializeLanguageSettings()
        {
            // Culture and UI culture isn't inherited by the new started thread 
            // Therefor reset it manually
            Thread.CurrentThread.CurrentCulture = new CultureInfo(Thread.CurrentThread.CurrentCulture.Name)
            {
                NumberFormat = { DigitSubstitution = DigitShapes.None },
                DateTimeFormat = { Calendar = new GregorianCalendar() }
            };

            // The UI culture comes from the selected language code; an unknown code makes
            // GetCultureInfo throw CultureNotFoundException.
            CultureInfo ci = CultureInfo.GetCultureInfo(languageService.GetSelectedLanguageCode());
            Thread.CurrentThread.CurrentUICulture = ci;
        }
    }
}
