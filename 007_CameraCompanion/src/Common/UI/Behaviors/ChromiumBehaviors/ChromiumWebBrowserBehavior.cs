/*
 * Attaches to a CefSharp ChromiumWebBrowser and exposes navigation, popup, authentication and
 * reload control as bindable dependency properties. On attach it installs a request handler
 * resolved from the service resolver, subscribes to that handler's redirect and load-completed
 * streams, and passes each notification to a bound command through the dispatcher service on the
 * UI thread. Property change callbacks push new values into the browser or into the request
 * handler as they change. Detaching removes the event handlers, ends the subscriptions and then
 * disposes both the request handler and the browser.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CefSharp;
using CefSharp.Wpf;
using Common.DependencyInjection;
using CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors.Private;
namespace CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors;

public class ChromiumWebBrowserBehavior : BehaviorBase<ChromiumWebBrowser>
{
    /// <summary>
    /// Each change is logged; only a non-null Uri is forwarded, and the browser receives its
    /// AbsoluteUri string.
    /// </summary>
    public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
        nameof(Address),
        typeof(Uri),
        typeof(ChromiumWebBrowserBehavior),
        new PropertyMetadata(OnAddressChanged));

    /// <summary>
    /// When true, popups are routed to the resolved lifespan handler; when false, the browser's
    /// lifespan handler is cleared to null.
    /// </summary>
    public static readonly DependencyProperty DefaultBrowserPopupsProperty = DependencyProperty.Register(
        nameof(DefaultBrowserPopups),
        typeof(bool),
        typeof(ChromiumWebBrowserBehavior),
        new PropertyMetadata(OnEmbeddedPopupsChanged));

    public static readonly DependencyProperty RedirectCommandProperty = DependencyProperty.Register(
        nameof(RedirectCommand),
        typeof(ICommand),
        typeof(ChromiumWebBrowserBehavior));

    public static readonly DependencyProperty LoadCompletedCommandProperty = DependencyProperty.Register(
        nameof(LoadCompletedCommand),
        typeof(ICommand),
        typeof(ChromiumWebBrowserBehavior));

    /// <summary>
    /// Becomes true when a main-frame load finishes; nothing in this class sets it back to false.
    /// </summary>
    public static readonly DependencyProperty IsInitialMainFrameLoadedProperty = DependencyProperty.Register(
        nameof(IsInitialMainFrameLoaded),
        typeof(bool),
        typeof(ChromiumWebBrowserBehavior),
        new PropertyMetadata(false));

    /// <summary>
    /// Copied into the request handler's credentials hook on change; setting it to null leaves the
    /// previous hook in place.
    /// </summary>
    public static readonly DependencyProperty GetAuthenticationCallbackProperty = DependencyProperty.Register(
        nameof(GetAuthenticationCallback),
        typeof(Func<IAuthCallback,bool>),
        typeof(ChromiumWebBrowserBehavior),
        new PropertyMetadata(OnAuthCallbackChanged));

    /// <summary>
    /// Copied into the request handler on change; null is ignored, so the previous predicate stays
    /// active.
    /// </summary>
    public static readonly DependencyProperty ShallOpenInDefaultBrowserCallbackProperty = DependencyProperty.Register(
        nameof(ShallOpenInDefaultBrowserCallback),
        typeof(Func<Uri,bool>),
        typeof(ChromiumWebBrowserBehavior),
        new PropertyMetadata(OnShallOpenInDefaultBrowserCallbackChanged));
    
    /// <summary>
    /// Only a change to true triggers a reload, and WPF raises the callback only when the value
    /// changes. A binding must set it back to false before a second reload can happen.
    /// </summary>
    public static readonly DependencyProperty ReloadProperty = DependencyProperty.Register(
        nameof(Reload),
        typeof(bool),
        typeof(ChromiumWebBrowserBehavior),
        new PropertyMetadata(OnReloadPropertyChanged));

	/// <summary>
	/// Resolved once per behavior instance and disposed in Uninitialize, so its lifetime ends with
	/// the behavior.
	/// </summary>
	private readonly ICustomRequestHandler requestHandler;
    private readonly ICustomLifeSpanHandler lifeSpanHandler;
    private readonly IDispatcherService dispatcherService;

	/// <summary>
	/// Held so the subscriptions can be disposed on detach and stop invoking this behavior.
	/// </summary>
	private IDisposable redirectSubscription;
    private IDisposable loadCompletedSubscription;
   
	public ChromiumWebBrowserBehavior()
    {
        requestHandler = ServiceResolver.Resolve<ICustomRequestHandler>();
        dispatcherService = ServiceResolver.Resolve<IDispatcherService>();
        lifeSpanHandler = ServiceResolver.Resolve<ICustomLifeSpanHandler>();
    }

	public bool IsInitialMainFrameLoaded
    {
        get => (bool)GetValue(IsInitialMainFrameLoadedProperty);
        set => SetValue(IsInitialMainFrameLoadedProperty, value);
    }

    public Uri Address
    {
        get => (Uri)GetValue(AddressProperty);
        set => SetValue(AddressProperty, value);
    }

	public bool DefaultBrowserPopups
	{
        get => (bool)GetValue(DefaultBrowserPopupsProperty);
        set => SetValue(DefaultBrowserPopupsProperty, value);
    }

    public ICommand RedirectCommand
    {
        get => (ICommand)GetValue(RedirectCommandProperty);
        set => SetValue(RedirectCommandProperty, value);
    }

    public ICommand LoadCompletedCommand
    {
        get => (ICommand) GetValue(LoadCompletedCommandProperty);
        set => SetValue(LoadCompletedCommandProperty, value);
    }
    
    public bool Reload
    {
        get => (bool)GetValue(ReloadProperty);
        set => SetValue(ReloadProperty, value);
    }

    public Func<IAuthCallback,bool> GetAuthenticationCallback
    {
        get => (Func<IAuthCallback,bool>)GetValue(GetAuthenticationCallbackProperty);
        set => SetValue(GetAuthenticationCallbackProperty, value);
    }
    
    public Func<Uri,bool> ShallOpenInDefaultBrowserCallback
    {
        get => (Func<Uri,bool>)GetValue(ShallOpenInDefaultBrowserCallbackProperty);
        set => SetValue(ShallOpenInDefaultBrowserCallbackProperty, value);
    }

    /// <summary>
    /// True only when the behavior is attached and the control and its underlying browser are
    /// initialized and not disposed; key input and reload are gated on it.
    /// </summary>
    private bool BrowserIsReady =>
        AssociatedObject != null &&
        AssociatedObject.IsInitialized &&
        AssociatedObject.IsBrowserInitialized &&
        !AssociatedObject.IsDisposed;

	/// <summary>
	/// SetCustomLifeSpanHandler runs here because DefaultBrowserPopups may be set before attach,
	/// when its change callback finds no AssociatedObject and does nothing.
	/// </summary>
	protected override void Initialize()
    {
        AssociatedObject.RequestHandler = requestHandler;
        AssociatedObject.FrameLoadEnd += OnFrameLoadEnd;
        AssociatedObject.PreviewKeyDown += PreventKeysWhenNotReady;
        AssociatedObject.PreviewKeyUp += PreventKeysWhenNotReady;
        redirectSubscription = requestHandler.Redirect.Subscribe(HandleRedirect);
        loadCompletedSubscription = requestHandler.LoadCompleted.Subscribe(HandleLoadCompleted);
        SetCustomLifeSpanHandler(this);
    }

    /// <summary>
    /// Undoes the Initialize wiring, then disposes the request handler and the browser itself.
    /// </summary>
    protected override void Uninitialize()
    {
        AssociatedObject.FrameLoadEnd -= OnFrameLoadEnd;
        AssociatedObject.PreviewKeyDown -= PreventKeysWhenNotReady;
        AssociatedObject.PreviewKeyUp -= PreventKeysWhenNotReady;
        redirectSubscription.Dispose();
        loadCompletedSubscription.Dispose();
        requestHandler.Dispose();
        AssociatedObject.Dispose();
    }

    /// <summary>
    /// Marks key presses and releases as handled while the browser is not ready, so they are not
    /// passed on to it.
    /// </summary>
    private void PreventKeysWhenNotReady(object sender, KeyEventArgs e)
    {
        if (BrowserIsReady)
            return;

        e.Handled = true;
    }

    private void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs args)
    {
        // Sub-frame loads are ignored; only a finished main-frame load sets the flag, and the
        // write goes through the UI thread.
        if (args.Frame.IsMain)
        {
            dispatcherService.BeginDispatchOnUIThread(() => IsInitialMainFrameLoaded = true);
        }
    }

    /// <summary>
    /// The command runs on the UI thread with the redirect data; when no command is bound, the
    /// notification is dropped.
    /// </summary>
    private void HandleRedirect(RedirectData redirectData) 
        => dispatcherService.BeginDispatchOnUIThread(() 
            => RedirectCommand?.Execute(redirectData));

    /// <summary>
    /// The request handler emits one notification per completed resource, so this can run many
    /// times for a single page.
    /// </summary>
    private void HandleLoadCompleted(LoadCompletedData loadCompletedData)
        => dispatcherService.BeginDispatchOnUIThread(() =>
        {
            // Focus moves to the inner web browser only after a successful load, but the command
            // runs for every completion, whatever its status.
            if(loadCompletedData.Status == UrlRequestStatus.Success)
            {
                AssociatedObject?.WebBrowser?.Focus();
            }
        
            LoadCompletedCommand?.Execute(loadCompletedData);
        });

    private static void OnAddressChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        Log.Info("Address changed to: {0}", e.NewValue);
        if (e.NewValue is Uri navigationTarget)
        {
            ((ChromiumWebBrowserBehavior)sender).AssociatedObject.Address = navigationTarget.AbsoluteUri;
        }
    }
    
    private static void OnEmbeddedPopupsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        // The new value is not read here; the handler is recomputed from the current
        // DefaultBrowserPopups value.
        if (e.NewValue is not bool _)
            return;

        var behavior = (ChromiumWebBrowserBehavior)sender;
        SetCustomLifeSpanHandler(behavior);
    }

	private static void SetCustomLifeSpanHandler(ChromiumWebBrowserBehavior behavior)
    {
        if (behavior.AssociatedObject != null)
        {
            behavior.AssociatedObject.LifeSpanHandler = behavior.DefaultBrowserPopups ? behavior.lifeSpanHandler : null;
        }
    }

    private static void OnAuthCallbackChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is Func<IAuthCallback, bool> func)
        {
            ((ChromiumWebBrowserBehavior)sender).requestHandler.GetAuthCredentialsHandler = func;
        }
    }

    private static void OnShallOpenInDefaultBrowserCallbackChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is Func<Uri, bool> func)
        {
            ((ChromiumWebBrowserBehavior)sender).requestHandler.ShallOpenInDefaultBrowserHandler = func;
        }
    }

    private static void OnReloadPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        // Changes to false are ignored. A true value that arrives while the browser is not ready
        // is dropped and is not queued.
        if (e.NewValue is not bool reload || !reload)
            return;
        
        var behavior = (ChromiumWebBrowserBehavior)sender;
        if(!behavior.BrowserIsReady)
            return;
        
        Log.Info("Reloading browser...");
        // Passing true reloads the page while ignoring the cache.
        behavior.AssociatedObject.Reload(true);
    }    
}
