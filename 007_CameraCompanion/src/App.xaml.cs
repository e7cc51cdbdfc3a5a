/*
 * WPF application object that hands its lifecycle to an injected application service. Startup
 * arguments go to Start, exit calls Stop, and session ending lets the service decide whether to
 * cancel. ApplicationService must be assigned before Run, because OnStartup uses it straight away.
 */
using CameraCompanion.ApplicationStartup;
using Telvonex.Core.Logging;
using System.Windows;

namespace CameraCompanion
{
    public partial class App : Application
    {
        internal App()
        {
            InitializeComponent();
        }

        internal IApplicationService ApplicationService { get; set; }

        protected override void OnStartup( StartupEventArgs e )
        {
            Log.Info( "Application service is starting the application" );
            ApplicationService.Start( e.Args );
            Log.Info( "App started" );
        }

        protected override void OnExit( ExitEventArgs e )
        {
            Log.Info( "OnExit application" );
            ApplicationService.Stop();
            Log.Info( "OnExit complete, exit code {0}", e.ApplicationExitCode );
        }

        protected override void OnSessionEnding( SessionEndingCancelEventArgs e )
        {
            base.OnSessionEnding( e );
            var cancel = false;
            // The service may set cancel to true to veto the logoff or shutdown; left false, the
            // session ends.
            ApplicationService.HandleSessionEnding( ref cancel );
            e.Cancel = cancel;
        }
    }
}
