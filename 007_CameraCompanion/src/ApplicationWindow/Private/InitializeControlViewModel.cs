/*
 * Drives the initialize screen. EnterAsync starts the auto-started plugins and logs the feature
 * toggle description in a thread-pool task. It then calls the supplied completion callback on the
 * UI thread. IsInitializing is true from construction until that background work finishes. Enter,
 * Leave, LeaveAsync and Dispose do nothing, so EnterAsync is the only entry point that does work.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.ApplicationWindow.Menu;
using CameraCompanion.ApplicationStartup.Services;
using Common.FeatureToggling;
using Common.Help;
using Common.System;

namespace CameraCompanion.ApplicationWindow.Private
{
    internal class InitializeControlViewModel : ViewModelBase,
    	IInitializeControlViewModel
    {
    	private readonly Action initializationCompleted;
    	private readonly IAutoStartedPluginRunner autoStartedPluginRunner;
    	private readonly IDispatcherService dispatcher;
    	private readonly IFeatureTogglesDescriptionBuilder featureTogglesDescriptionBuilder;

    	public InitializeControlViewModel(Action initializationCompleted, IAutoStartedPluginRunner autoStartedPluginRunner, 
    		IDispatcherService dispatcher, IFeatureTogglesDescriptionBuilder featureTogglesDescriptionBuilder)
    	{
    		// The completion callback is required because EnterAsync always invokes it when
    		// initialization succeeds.
    		Parameter.RequiresNotNull(initializationCompleted);

    		this.autoStartedPluginRunner = autoStartedPluginRunner;
    		this.initializationCompleted = initializationCompleted;
    		this.dispatcher = dispatcher;
    		this.featureTogglesDescriptionBuilder = featureTogglesDescriptionBuilder;

    		IsInitializing = true;
    	}

    	public HelpId HelpId { get { return HelpId.InitializeControl; } }

    	public bool IsInitializing
    	{
    		get { return Get<bool>(); }
    		set { Set(value); }
    	}
   
 
    	public void Enter()
    	{
    			
    	}

    	public async Task EnterAsync(CancellationToken ct)
    	{
    		// If the task throws or is cancelled, the await rethrows and the completion callback
    		// is never called.
    		await InitializeAsync(ct);
    		InitializeCompleted();
    	}

    	public void Leave()
    	{

    	}

    	public Task LeaveAsync(CancellationToken ct)
    	{
    		return Task.CompletedTask;
    	}

    	public void Dispose()
    	{
    	}

    	private Task InitializeAsync(CancellationToken ct)
    	{
    		// The token only stops the work from starting; once it runs, plugin start and logging
    		// go to completion.
    		return Task.Run(() =>
    		{
                autoStartedPluginRunner.Start();
                LogFeatureToggles();
                // Cleared on the background thread, before the completion callback is dispatched.
                IsInitializing = false;
    		}, ct);
    	}

        private void LogFeatureToggles()
        {
            // Describes the toggles declared on the Features type.
            Log.Info(featureTogglesDescriptionBuilder.GetFeatureTogglesDescription(typeof(Features)));
        }

        private void InitializeCompleted()
    	{
    		// The callback always runs on the UI thread, whichever thread EnterAsync resumes on.
    		dispatcher.DispatchOnUIThread(() =>
            {
                Log.Info("Initialize complete");
                initializationCompleted();
            });
    	}
    }
}
