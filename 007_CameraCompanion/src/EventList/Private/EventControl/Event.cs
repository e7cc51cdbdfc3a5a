/*
 * Defines the WPF list-item control for one event, its UI Automation peer, and a mediator message
 * that names the event to highlight. Event exposes its display data as dependency properties so a
 * template can bind to them: device name, site, details, icons, timestamp, and the seen and
 * highlighted states. Its static constructor points the default style key at its own type. When
 * automation asks for a peer, the control returns an EventAutomationPeer. That peer reports the
 * device name as the accessible name and exposes the seen state through the toggle pattern.
 * EventListViewModel subscribes to HighlightedEventNotification to move the highlight from one
 * event to another.
 */
using System;
using System.Dynamic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common.Mediating;

namespace CameraCompanion.EventList.Private.EventControl;

/// <summary>
/// Automation peer for Event. It reads the owning control's properties on each query and keeps no
/// copy of them.
/// </summary>
internal sealed class EventAutomationPeer : FrameworkElementAutomationPeer, IToggleProvider
{
    private readonly Event ownerEvent;

    public EventAutomationPeer(Event owner) : base(owner)
    {
        ownerEvent = owner;
    }

    /// <summary>
    /// The value is inverted: an unseen event reports On and a seen one reports Off. For example,
    /// IsSeen false gives ToggleState.On.
    /// </summary>
    public System.Windows.Automation.ToggleState ToggleState =>
        ownerEvent.IsSeen ? System.Windows.Automation.ToggleState.Off : System.Windows.Automation.ToggleState.On;

    /// <summary>
    /// For the Toggle pattern it answers with itself, so the IToggleProvider members are reachable.
    /// Every other pattern request goes to the framework element's default handling.
    /// </summary>
    public override object GetPattern(PatternInterface patternInterface)
    {
        return patternInterface switch
        {
            PatternInterface.Toggle => this,
            _ => base.GetPattern(patternInterface)
        };
    }

    public void Toggle()
    {
    }

    /// <summary>
    /// The accessible name is the DeviceName dependency property, read at the time of the query, so
    /// it follows whatever value is currently bound.
    /// </summary>
    protected override string GetNameCore()
    {
        return ownerEvent.DeviceName;
    }

    /// <summary>
    /// Every event item reports this same fixed class name to automation clients.
    /// </summary>
    protected override string GetClassNameCore()
    {
        return "Event";
    }
}

/// <summary>
/// Mediator payload. EventListViewModel clears the currently highlighted event and then sets
/// Highlighted on the event view model carried here.
/// </summary>
internal class HighlightedEventNotification:IMediatorData
{
    public HighlightedEventNotification(IEventViewModel eventVm)
    {
        Event = eventVm;
    }

    public IEventViewModel Event { get; }
}

/// <summary>
/// Represents a list item in the event list
/// </summary>
internal sealed class Event : Control
{
    /// <summary>
    /// Highlighted property
    /// </summary>
    public static readonly DependencyProperty IsHighlightedProperty = DependencyProperty.Register(
        nameof(IsHighlighted),
        typeof(bool),
        typeof(Event),
        new PropertyMetadata(false));
    /// <summary>
    /// OnClickCommand property
    /// </summary>
    public static readonly DependencyProperty OnClickCommandProperty = DependencyProperty.Register(
        nameof(OnClickCommand),
        typeof(ICommand),
        typeof(Event),
        new PropertyMetadata(null));
    /// <summary>
    /// DeviceName property
    /// </summary>
    public static readonly DependencyProperty DeviceNameProperty = DependencyProperty.Register(
        nameof(DeviceName),
        typeof(string),
        typeof(Event),
        new PropertyMetadata(string.Empty));
    /// <summary>
    /// DetailsText property
    /// </summary>
    public static readonly DependencyProperty DetailsTextProperty = DependencyProperty.Register(
        nameof(DetailsText),
        typeof(string),
        typeof(Event),
        new PropertyMetadata(string.Empty));
    /// <summary>
    /// SiteName property
    /// </summary>
    public static readonly DependencyProperty SiteNameProperty = DependencyProperty.Register(
        nameof(SiteName),
        typeof(string),
        typeof(Event),
        new PropertyMetadata(string.Empty));
    /// <summary>
    /// DetailIcon property
    /// </summary>
    public static readonly DependencyProperty DetailsIconProperty = DependencyProperty.Register(
        nameof(DetailsIcon),
        typeof(ControlTemplate),
        typeof(Event),
        new PropertyMetadata(null));
    /// <summary>
    /// Timestamp property
    /// </summary>
    public static readonly DependencyProperty TimestampProperty = DependencyProperty.Register(
        nameof(Timestamp),
        typeof(DateTime),
        typeof(Event),
        new PropertyMetadata(DateTime.Now));
    /// <summary>
    /// Type icon property
    /// </summary>
    public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
        nameof(Icon),
        typeof(ControlTemplate),
        typeof(Event),
        new PropertyMetadata(null));
    /// <summary>
    /// Type icon background property
    /// </summary>
    public static readonly DependencyProperty IconBackgroundProperty = DependencyProperty.Register(
        nameof(IconBackground),
        typeof(SolidColorBrush),
        typeof(Event),
        new PropertyMetadata(null));
    /// <summary>
    /// DetailsIconForeground property
    /// </summary>
    public static readonly DependencyProperty DetailsIconForegroundProperty = DependencyProperty.Register(
        nameof(DetailsIconForeground),
        typeof(SolidColorBrush),
        typeof(Event),
        new PropertyMetadata(null));
    /// <summary>
    /// IsSeen property
    /// </summary>
    public static readonly DependencyProperty IsSeenProperty = DependencyProperty.Register(
        nameof(IsSeen),
        typeof(bool),
        typeof(Event),
        new PropertyMetadata(false));
    /// <summary>
    /// SiteNameVisibility property
    /// </summary>
    public static readonly DependencyProperty SiteNameVisibilityProperty = DependencyProperty.Register(
        nameof(SiteNameVisibility),
        typeof(Visibility),
        typeof(Event),
        new PropertyMetadata(Visibility.Visible));

    /// <summary>
    /// Overriding DefaultStyleKey makes WPF look up the implicit style keyed by typeof(Event).
    /// Without it the control would not pick up the Event style and template.
    /// </summary>
    static Event()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(Event),
            new FrameworkPropertyMetadata(typeof(Event)));
    }

    /// <summary>
    /// EventAutomationPeer also reads this value as the accessible name of the item.
    /// </summary>
    public string DeviceName
    {
        get => (string)GetValue(DeviceNameProperty);
        set => SetValue(DeviceNameProperty, value);
    }

    /// <summary>
    /// Gets/sets the onclick command
    /// </summary>
    public ICommand OnClickCommand
    {
        get => (ICommand)GetValue(OnClickCommandProperty);
        set => SetValue(OnClickCommandProperty, value);
    }

    /// <summary>
    /// Gets/sets the details
    /// </summary>
    public string DetailsText
    {
        get => (string)GetValue(DetailsTextProperty);
        set => SetValue(DetailsTextProperty, value);
    }

    /// <summary>
    /// Gets/sets the highlighted state
    /// </summary>
    public bool IsHighlighted
    {
        get => (bool)GetValue(IsHighlightedProperty);
        set => SetValue(IsHighlightedProperty, value);
    }

    /// <summary>
    /// Gets/sets the site name
    /// </summary>
    public string SiteName
    {
        get => (string)GetValue(SiteNameProperty);
        set => SetValue(SiteNameProperty, value);
    }

    /// <summary>
    /// Gets/sets the subject details icon
    /// </summary>
    public ControlTemplate DetailsIcon
    {
        get => (ControlTemplate)GetValue(DetailsIconProperty);
        set => SetValue(DetailsIconProperty, value);
    }

    /// <summary>
    /// Gets/sets the timestamp
    /// </summary>
    public DateTime Timestamp
    {
        // The registered default is DateTime.Now, read once when the static fields are
        // initialized. An instance that never sets Timestamp therefore gets that same moment.
        get => (DateTime)GetValue(TimestampProperty);
        set => SetValue(TimestampProperty, value);
    }

    /// <summary>
    /// Gets/sets the event type icon
    /// </summary>
    public ControlTemplate Icon
    {
        get => (ControlTemplate)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    /// <summary>
    /// Gets/sets the event type icon's background
    /// </summary>
    public SolidColorBrush IconBackground
    {
        get => (SolidColorBrush)GetValue(IconBackgroundProperty);
        set => SetValue(IconBackgroundProperty, value);
    }

    /// <summary>
    /// Gets/sets the details icon's foreground
    /// </summary>
    public SolidColorBrush DetailsIconForeground
    {
        get => (SolidColorBrush)GetValue(DetailsIconForegroundProperty);
        set => SetValue(DetailsIconForegroundProperty, value);
    }

    /// <summary>
    /// Gets/sets the seen state
    /// </summary>
    public bool IsSeen
    {
        // EventAutomationPeer reads this to compute ToggleState, so seen and unseen items differ
        // for automation clients as well as visually.
        get => (bool)GetValue(IsSeenProperty);
        set => SetValue(IsSeenProperty, value);
    }

    /// <summary>
    /// The property metadata defaults this to Visible, so the site name shows unless a binding or
    /// setter hides it.
    /// </summary>
    public Visibility SiteNameVisibility
    {
        get => (Visibility)GetValue(SiteNameVisibilityProperty);
        set => SetValue(SiteNameVisibilityProperty, value);
    }

    /// <summary>
    /// Returning the custom peer is what exposes the toggle pattern and the device name to
    /// automation. Each call creates a new peer bound to this control.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new EventAutomationPeer(this);
    }
}
