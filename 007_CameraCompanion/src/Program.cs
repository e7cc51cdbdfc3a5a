/*
 * Entry point that runs startup in a fixed order. It first handles installer events and makes sure
 * only one instance runs. Then it initializes the embedded Chromium runtime, builds the container
 * and shows a themed splash screen. Logging, network settings, the dispatcher, localization,
 * exception handlers, themes and dialog resources are configured next, and only then is the WPF
 * App run. Main returns early without running the app if another instance already runs or
 * localization fails. Telemetry unsubscription and Chromium shutdown sit in a finally block after
 * Run.
 */
using Autofac;
using TelvonexUI = Telvonex.UI;
using System;
using System.Threading;
using System.Windows;
using System.Reflection;
using Telvonex.Core.Logging;
using CameraCompanion.Wrappers.Squirrel;
using CameraCompanion.Wrappers.Squirrel.Private;
using CefSharp;
using Common.DependencyInjection;
using Common.ExceptionHandling;
using Common.Localization;
using Common.Telemetry;
using CameraCompanion.OfflineMode;
using Properties = CameraCompanion.Properties;
using AppServices = CameraCompanion.ApplicationStartup.Services;

using System.Linq;
using Telvonex.UI.Telemetry;
using CameraCompanion.ApplicationStartup;
using CameraCompanion.ApplicationWindow.WhatsNew.Resources;
using CameraCompanion.Themes;

namespace CameraCompanion
{
    // ReSharper disable once ClassNeverInstantiated.Global
    static class Program
    {
        /// <summary>
        /// The {0} placeholder receives the selected theme, giving one splash image per theme
        /// value.
        /// </summary>
        private const string SplashScreenPath = "UI/Images/SplashScreen.{0}.png";
        private static TelvonexUI.Components.IThemeSelectorService themeSelectorService;
        
        /// <summary>
        /// WPF requires the UI thread to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        internal static void Main()
        {
            // Runs first, ahead of the single-instance check and before any UI exists.
            SquirrelInstallationProcedure();
            
            // The guard is disposed when Main leaves this block, whichever return path it takes.
            using (var singleInstanceExecution = new SingleInstanceExecution())
            {
                if (!singleInstanceExecution.Successful)
                {
                    // A second launch only tries to bring the running instance forward, then
                    // exits.
                    SingleInstanceExecution.TrySetFocusOnOtherRunningInstance();
                    return;
                }

                // Chromium is initialized before any browser control can be created and is shut
                // down in the finally block after Run.
                Cef.Initialize( new CefSharp.Wpf.CefSettings() );

                Thread.CurrentThread.Name = $"{Thread.CurrentThread.ManagedThreadId}_UIThread";
                
                // Created before the container exists; it is only overridden later with settings
                // resolved from the container.
                var logConfigurator = new LoggingConfigurator();
                var container = BuildApplication();
                
                Telvonex.DependencyInjection.ServiceResolver.SetDefaultResolver( new CompanionResolver( container ) );
                
                // The theme is read before the splash is shown because the splash image path
                // depends on it.
                var selectedCompanionTheme = container.Resolve<ISelectedThemeSetting>().GetValidTheme();
                //Show Splash Screen
                var splashScreen = ShowSplashScreen( selectedCompanionTheme );
                
                // Log settings come from the container, so anything logged before this line uses
                // the configurator's initial setup.
                logConfigurator.OverrideLogConfig( container.Resolve<CameraCompanion.ApplicationStartup.Private.ILog4NetSettings>() );
                Log.Info( "Startup path: {0}", Assembly.GetEntryAssembly()?.Location );
                AppServices.Private.ServicePointManagerConfigurator.Do( container );
                container.Resolve<Telvonex.UI.UIDispatcher.IDispatcherService>().Initialize();

                Log.Info( "Run localization" );
                // If the current thread's language cannot be set, Main returns before any App is
                // created.
                if(!container.Resolve<ILocalizationInitializer>().SetCurrentLanguage(Thread.CurrentThread))
                {
                    Log.Warn( "Closing app since localization error" );
                    return;
                }

                // Each resource class is given the UI culture that localization just chose, so its
                // strings load in that language.
                Properties.Resources.Culture = Thread.CurrentThread.CurrentUICulture;
                global::Common.Properties.Resources.Culture = Thread.CurrentThread.CurrentUICulture;
                WhatsNew.Culture = Thread.CurrentThread.CurrentUICulture;
                
                Log.Info( "Creating App" );
                var app = new App();

                Log.Info( "Register exception handlers" );
                global::Common.ExceptionHandling.ExceptionHandler.RegisterExceptionHandlers();

                // The container is set on both the Telvonex and Common resolvers, so both lookups
                // share the same singletons.
                global::Common.DependencyInjection.ServiceResolver.SetContainer( container );
                // Themes are applied after the container reaches the Common resolver and before
                // the application service is resolved.
                InitThemeSelectorService( container, selectedCompanionTheme );
                InitDialogResourcesForTelvonexUI();

                Log.Info( "Resolve application service" );
                app.ApplicationService = container.Resolve<IApplicationService>();
                // Resolved only for its construction; the instance is not kept.
                container.Resolve<Track>();

                TelvonexUI.Telemetry.UserInteractionTelemetry.InteractionTriggered += HandleUserInteraction;
                // The binding error listener stays active for the whole of Run.
                using( new WpfBindingErrorTraceListener() )
                {
                    Log.Info("Closing splash");
                    // The splash fades out over 300 ms.
                    splashScreen.Close(TimeSpan.FromMilliseconds(300));
                
                    Log.Info( "Run application" );
                
                    try
                    {
                        // Blocks until the application shuts down; the finally block runs even if
                        // Run throws.
                        app.Run();
                    }
                    finally
                    {
                        TelvonexUI.Telemetry.UserInteractionTelemetry.InteractionTriggered -= HandleUserInteraction;
                        CloseChromiumBrowser();
                    }

                    Log.Info( "Run application - done" );
                }               
            }
        }

        /// <summary>
        /// Show Splash Screen image
        /// </summary>
        private static SplashScreen ShowSplashScreen(CompanionTheme selectedCompanionTheme )
        {
            // The enum member name fills the placeholder, so each theme maps to its own image
            // file.
            var path = SplashScreenPath.FormatInvariant( selectedCompanionTheme );
            var splash = new SplashScreen( path );
            // Show(false, false) means the splash is not closed automatically and is not topmost,
            // so Main closes it explicitly before Run.
            splash.Show(false, false);
            return splash;
        }

        private static void HandleUserInteraction( object sender, UserInteractionEventArgs e )
        {
            // Forwards each UI interaction to the Common telemetry page-view call, with the action
            // type passed as text.
            global::Common.Telemetering.UserInteractionTelemetry.PageView( e.TelemetryName, e.TelemetrySource, e.TelemetryType, e.ActionType.ToString(), e.ExtraValue );
        }

        private static void SquirrelInstallationProcedure()
        {
            //Squirrel events need to be handled before creating any UI components.
            using( IUpdateManagerWrapper updateManager = new UpdateManagerWrapper( null ) )
            {
                // The update hooks are set up only for an installed app; otherwise the wrapper is
                // simply disposed.
                if( updateManager.IsInstalledApp )
                {
                    updateManager.InitializeSquirrelAwareApp();
                }
            }
        }

        private static void CloseChromiumBrowser( ) => Cef.Shutdown();

        private static IContainer BuildApplication()
        {
            try
            {
                Log.Info( "Create container builder" );
                var builder = new ContainerBuilder();

                Log.Info( "Register CameraCompanion module" );
                // Offline mode is fixed here, once, for the lifetime of the container.
                builder.RegisterModule( new CameraCompanionModule( OfflineModeConstants.IsOfflineModeEnabled ) );
                
                Log.Info( "Build CameraCompanion container" );
                return builder.Build();
            }
            catch (Exception ex)
            {
                global::Common.ExceptionHandling.ExceptionHandler.FailFast( "Could not create container", ex);
                // The rethrow lets this path compile without a return value and surfaces the
                // original exception if FailFast returns.
                throw;
            }
        }

        private static void InitDialogResourcesForTelvonexUI()
        {
            Telvonex.Themes.DialogResourcesExtension.SetTheme(new Uri("pack://application:,,,/RalreNor;component/Themes/Legacy.Dialogs.xaml") );
        }

        private static void InitThemeSelectorService(IContainer container, CompanionTheme selectedCompanionTheme)
        {
            themeSelectorService = container.Resolve<TelvonexUI.Components.IThemeSelectorService>();
            // Initialize loads the themes from this folder and must come first, because Themes is
            // read right after it.
            themeSelectorService.Initialize( "pack://application:,,,/RalreNor;component/Themes/Private/ExtendedThemes/" );
            
            //Set selected theme
            TelvonexUI.Components.Theme theme = themeSelectorService.Themes.SingleOrDefault( _ => _.Name == selectedCompanionTheme.ToString() );
            // SingleOrDefault gives the default value when no theme name equals the enum text, and
            // it throws if two themes match.
            if( theme == default(TelvonexUI.Components.Theme) )
            {
                Log.Warn( $"The selected theme '{selectedCompanionTheme}' does not exist" );
                // Falls back to the first listed theme; First throws if the list is empty.
                theme = themeSelectorService.Themes.First();
            }

            Log.Info( $"Setting theme to '{theme.Name}'" );
            themeSelectorService.SelectedTheme = theme;
        }
    }
}
