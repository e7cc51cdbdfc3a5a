/*
 * Backs the main window. At construction it restores the saved size, position and state, falling
 * back to defaults when they lie off screen or are too small. Content changes arrive from the
 * content selector's observable, are passed to the menu button view model, and refresh every bound
 * property, as does a site change. On load it hooks the window's Closing and Closed events and
 * only then starts the content selector. Closing is cancelled when logout validation fails or the
 * update lock cannot be taken; once closed, the whole application shuts down.
 * SaveMainWindowProperties writes the current geometry back to the same setting.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using CameraCompanion.ApplicationWindow.Error;
using CameraCompanion.ApplicationWindow.Menu;
using CameraCompanion.ApplicationWindow.Workspace;
using CameraCompanion.ApplicationUpdate;
using CameraCompanion.Common.Service;
using CameraCompanion.Common.UI.ConsistentDialogs;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Sites;
using Common.Help;
using Common.System;

namespace CameraCompanion.ApplicationWindow.Private
{
    [SingleInstance]
    internal class MainWindowViewModel : ExtendedWindowViewModelBase, IMainWindowViewModel
    {
        /// <summary>
        /// How far, in pixels, a restored window edge may extend past the virtual screen before the
        /// saved geometry is discarded.
        /// </summary>
        private const int MaxPixelsOutsideScreen = 50;
        /// <summary>
        /// Saved sizes below these minimums also cause a reset to default geometry.
        /// </summary>
        private const int MinPixelsWindowHeight = 250;
        private const int MinPixelsWindowWidth = 350;
        private readonly IScreenParameters screenParameters;
        private readonly IMainWindowContentSelector mainWindowContentSelector;
        private readonly ILogoutValidator logoutValidator;
        private readonly ICloseApplicationWarner closeApplicationWarner;
        private readonly ISoftwareUpdateLockService softwareUpdateLockService;
        private readonly ISoftwareUpdateWarner softwareUpdateWarner;
        private readonly ITitleService titleService;
        private readonly IMainWindowPropertiesSetting mainWindowPropertiesSetting;

        public MainWindowViewModel(ITitleService titleService, IMainWindowPropertiesSetting mainWindowPropertiesSetting, IScreenParameters screenParameters, ISiteService siteService,
            Func<Func<HelpId>, IMenuButtonControlViewModel> menuButtonViewModelProvider, IMainWindowContentSelector mainWindowContentSelector,
            IErrorOverlayViewModel errorOverlayViewModel, ILogoutValidator logoutValidator, ICloseApplicationWarner closeApplicationWarner, 
            ISoftwareUpdateLockService softwareUpdateLockService, ISoftwareUpdateWarner softwareUpdateWarner)
        {
            this.titleService = titleService;
            this.mainWindowPropertiesSetting = mainWindowPropertiesSetting;
            this.screenParameters = screenParameters;
            this.mainWindowContentSelector = mainWindowContentSelector;
            this.logoutValidator = logoutValidator;
            this.closeApplicationWarner = closeApplicationWarner;
            this.softwareUpdateLockService = softwareUpdateLockService;
            this.softwareUpdateWarner = softwareUpdateWarner;
            // Each new content goes through the CurrentContent setter, which also updates the menu
            // button view model and refreshes all properties.
            mainWindowContentSelector.ContentChanged.Subscribe(content => CurrentContent = content);

            // A lambda rather than a value is passed, so the help id is read from whichever
            // content is current when help is requested.
            MenuButtonControlViewModel = menuButtonViewModelProvider(() => CurrentContent.HelpId);
            ErrorOverlayViewModel = errorOverlayViewModel;
            // A site change refreshes every bound property, for example Title, which is read from
            // the title service rather than stored.
            siteService.CurrentSiteChanged += (o, e) => NotifyAllPropertiesChanged();

            LoadAdjustProperties();
        }

        public string Title
        {
            get { return titleService.Title; }
        }

        public double Height
        {
            get { return Get<double>(); }
            // Size is recorded only while the window is Normal, so maximizing does not overwrite
            // the size that SaveMainWindowProperties persists.
            set { if(State == WindowState.Normal) Set(value);}
        }

        public double Width
        {
            get { return Get<double>(); }
            set { if (State == WindowState.Normal) Set(value); }
        }

        public bool IsShowingWorkspaces
        {
            // Derived from the content's type and refreshed when content changes, because the
            // setter notifies all properties.
            get { return CurrentContent is IWorkspaceContainerControlViewModel; }
        }

        public IMenuButtonControlViewModel MenuButtonControlViewModel { get; }
        public IErrorOverlayViewModel ErrorOverlayViewModel { get; }

        public IMainWindowContent CurrentContent
        {
            get { return Get<IMainWindowContent>(); }
            private set
            {
                Set(value);
                MenuButtonControlViewModel.CurrentContent = value;
                // All properties are notified because Title and IsShowingWorkspaces are computed
                // from content and services, not stored.
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Hides the base CloseCommand so a command-driven close asks for confirmation first; each
        /// read creates a new RelayCommand.
        /// </summary>
        public new ICommand CloseCommand
        {
            get { return new RelayCommand(OnClose); }
        }

        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();

            var window = Application.Current.MainWindow;
            // Without a main window, no close handling is hooked and the content selector is never
            // started.
            if (window == null)
                return;

            // Any close of the window raises Closing, and CloseEvent may cancel it.
            window.Closing += (o, e) =>
            {
                CloseEvent(e);
            };

            window.Closed += (o, e) =>
            {
                // Titles of windows still open are logged, then Shutdown ends the application
                // regardless of them.
                var openedWindowsNames = Application.Current.Windows.Cast<Window>().Select(currentWindow => currentWindow.Title).ToList();
                Log.Info($"Shutdown current application. Open windows: {string.Join(", ", openedWindowsNames)}.");
                Application.Current.Shutdown();
            };

            // Started last, once the close handlers are in place.
            await mainWindowContentSelector.StartAsync();
        }

        public void SaveMainWindowProperties()
        {
            Log.Info("Saving the main window properties of the main window.");
            // All five values are written as one new object; the log below reads them back from
            // the setting.
            mainWindowPropertiesSetting.Value = new WindowPropertiesSerializable
            {
                State = WindowStateConverter.ToStringFromWindowState(State),
                Height = Height,
                Width = Width,
                Left = Left,
                Top = Top
            };
            Log.Info("Done saving window properties, State:{0}, Height:{1}, Width:{2}, Left:{3}, Top:{4}",
                mainWindowPropertiesSetting.Value.State, mainWindowPropertiesSetting.Value.Height, mainWindowPropertiesSetting.Value.Width,
                mainWindowPropertiesSetting.Value.Left, mainWindowPropertiesSetting.Value.Top);
        }

        protected override void ShowHelp()
        {
            MenuButtonControlViewModel.ShowHelpCommand.Execute(null);
        }

        private void LoadAdjustProperties()
        {
            Log.Info("Loading window properties, State:{0}, Height:{1}, Width:{2}, Left:{3}, Top:{4}",
                mainWindowPropertiesSetting.Value.State, mainWindowPropertiesSetting.Value.Height, mainWindowPropertiesSetting.Value.Width,
                mainWindowPropertiesSetting.Value.Left, mainWindowPropertiesSetting.Value.Top);
            // Values are applied first and then checked, since both checks read these properties.
            Top = mainWindowPropertiesSetting.Value.Top;
            Left = mainWindowPropertiesSetting.Value.Left;
            Height = mainWindowPropertiesSetting.Value.Height;
            Width = mainWindowPropertiesSetting.Value.Width;

            // Example: saved Left of -400 with the virtual screen starting at 0 lies 400 pixels
            // outside, beyond 50, so all geometry resets.
            if (CheckIfPositionsShouldRestore() || CheckIfSizeShouldRestore())
            {
                Log.Info("Resetting window position");
                // NaN is the WPF unset value for size and position, so the window falls back to
                // its default placement and size.
                Left = Double.NaN;
                Top = Double.NaN;
                Height = Double.NaN;
                Width = Double.NaN;
            }

            var savedWindowState = WindowStateConverter.ToWindowState(mainWindowPropertiesSetting.Value.State);
            // Only Maximized is restored; any other saved state, including Minimized, opens the
            // window as Normal.
            State = savedWindowState == WindowState.Maximized ? WindowState.Maximized : WindowState.Normal;
        }
        
        private bool CheckIfSizeShouldRestore()
        {
            // Example: a saved height of 200 with width 800 is under the 250 minimum, so geometry
            // resets.
            if (Height < MinPixelsWindowHeight || Width < MinPixelsWindowWidth)        
                return true;
            return false;
        }

        private bool CheckIfPositionsShouldRestore()
        {
            // Each edge is tested on its own. The comparison fixes the direction, and Math.Abs
            // gives how far past the edge it lies, up to 50 being tolerated.
            if (Left < screenParameters.VirtualScreenLeft && Math.Abs(Left - screenParameters.VirtualScreenLeft) > MaxPixelsOutsideScreen)
                return true;

            // Right and bottom edges come from position plus size. Example: screen 0 to 1920, Left
            // 100, Width 1900 gives 2000, 80 over, so it resets.
            var windowRightSide = Left + Width;
            var virtualScreenRightSide = screenParameters.VirtualScreenLeft + screenParameters.VirtualScreenWidth;
            if (windowRightSide > virtualScreenRightSide && Math.Abs(windowRightSide - virtualScreenRightSide) > MaxPixelsOutsideScreen)
                return true;

            if (Top < screenParameters.VirtualScreenTop && Math.Abs(Top - screenParameters.VirtualScreenTop) > MaxPixelsOutsideScreen)
                return true;

            var windowBottomSide = Top + Height;
            var virtualScreenBottomSide = screenParameters.VirtualScreenTop + screenParameters.VirtualScreenHeight;
            if (windowBottomSide > virtualScreenBottomSide && Math.Abs(windowBottomSide - virtualScreenBottomSide) > MaxPixelsOutsideScreen)
                return true;
            
            return false;
        }

        private void OnClose()
        {
            Log.Info($"ControlEvent - OnClose.");

            // If the user declines, the window stays open and nothing else happens.
            if (closeApplicationWarner.ConfirmClosure())
            {
                base.CloseCommand.Execute(null);
            }
        }

        private void CloseEvent(CancelEventArgs cancelEventArgs)
        {
            Log.Info($"Close event received.");

            // A failed logout validation cancels the close, and the update lock is not attempted.
            if (logoutValidator.Validate() == false)
            {
                cancelEventArgs.Cancel = true;
                return;
            }

            // When the exit lock cannot be taken, the close is cancelled and the update warning is
            // shown.
            if (softwareUpdateLockService.TryLockApplicationExit() == false)
            {
                cancelEventArgs.Cancel = true;
                softwareUpdateWarner.Warn();
            }
        }
    }
}
