/*
 * View model for the notifications section of configuration: a list of sub-items, one per
 * scheduled notification event type, with one of them selected. The constructor creates the
 * sub-items in enum order, hooks each one's PropertyChanged event, and selects the first. Two
 * handlers that share one lock keep the selection on a visible item where possible. When any item
 * becomes visible while the selected one is hidden, that item takes the selection. When the
 * selected item becomes hidden, the nearest visible item before it is chosen, else the nearest
 * after it, else the first item.
 */
namespace CameraCompanion.Configuration.Notifications.Private
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.UI.Mvvm;
    using CameraCompanion.ApplicationStartup.Services;
    using CameraCompanion.Properties;
    using global::Common.Help;
    using global::Common.Telemetering;

    [SingleInstance]
    internal class NotificationsConfigurationViewModel : ViewModelBase, INotificationsConfigurationViewModel
    {
        /// <summary>
        /// Both visibility handlers take this lock, so selection changes from one handler are not
        /// interleaved with the other; C# locks are reentrant on the same thread.
        /// </summary>
        private readonly object visibilityChangesLock = new object();

        [SuppressMessage("Disposable fields", "AV1501:Member or local function contains method with 5 or more statements and nesting level of 3 or more and cyclomatic complexity of 9 or more", Justification = "Just creating view models here, hence many statements.")]
        public NotificationsConfigurationViewModel(Func<NotificationEventType, INotificationTypeViewModel> notificationTypeViewModelProvider)
        {
            ConfigurationSubItems = new ObservableCollection<IConfigurationSubItem>();
            // Enum.GetValues returns members in ascending value order, which becomes the list
            // order and decides which item is first.
            foreach (var type in Enum.GetValues(typeof(NotificationEventType)).Cast<NotificationEventType>())
            {
                if (type.IsScheduledNotificationEventType())
                {
                    var viewModel = notificationTypeViewModelProvider(type);
                    // Every created item gets this handler, and Dispose removes it.
                    viewModel.PropertyChanged += HandleItemVisibilityChanged;
                    ConfigurationSubItems.Add(viewModel);
                }
            }

            // With no scheduled types, FirstOrDefault leaves the selection null.
            SelectDefaultConfigurationSubItem();
        }

        public string Title => Resources.NotificationsConfigurationViewModel_Title;

        public string TelemetryName => TelemetryResources.Events;

        public int ErrorCount => 0;

        public HelpId HelpId => HelpId.ConfigurationNotifications;

        public string TrackName => "Notifications Configuration";

        public ObservableCollection<IConfigurationSubItem> ConfigurationSubItems
        {
            get => Get<ObservableCollection<IConfigurationSubItem>>();
            set => Set(value);
        }

        /// <summary>
        /// The setter moves the IsVisible watcher from the old item to the new one, so only the
        /// current selection has HandleSelectedConfigurationSubItemIsVisibleChanged attached.
        /// </summary>
        public IConfigurationSubItem SelectedConfigurationSubItem
        {
            get => Get<IConfigurationSubItem>();
            set
            {
                var oldValue = SelectedConfigurationSubItem;
                // Reassigning the same instance exits early, skipping the unsubscribe, resubscribe
                // and change notification.
                if (ReferenceEquals(oldValue, value))
                {
                    return;
                }

                if (oldValue != null)
                {
                    oldValue.PropertyChanged -= HandleSelectedConfigurationSubItemIsVisibleChanged;
                }

                Set(value);
                if (value != null)
                {
                    value.PropertyChanged += HandleSelectedConfigurationSubItemIsVisibleChanged;
                }
            }
        }

        /// <summary>
        /// Every load resets the selection to the first item before the base logic runs, discarding
        /// the previous choice.
        /// </summary>
        public override void OnLoaded()
        {
            SelectDefaultConfigurationSubItem();
            base.OnLoaded();
        }

        public void Start()
        {
        }

        /// <summary>
        /// Removes the selection watcher, then unhooks and disposes every item before clearing the
        /// list; the selected item reference itself is not cleared.
        /// </summary>
        public void Dispose()
        {
            if (SelectedConfigurationSubItem != null)
            {
                SelectedConfigurationSubItem.PropertyChanged -= HandleSelectedConfigurationSubItemIsVisibleChanged;
            }

            foreach (var configurationSubItem in ConfigurationSubItems)
            {
                configurationSubItem.PropertyChanged -= HandleItemVisibilityChanged;
                configurationSubItem.Dispose();
            }

            ConfigurationSubItems.Clear();
        }

        /// <summary>
        /// Example: with items A, B and C, where A is selected and hidden, B becoming visible makes
        /// B the selection; if A is visible, the selection stays on A.
        /// </summary>
        private void HandleItemVisibilityChanged(object sender, PropertyChangedEventArgs e)
        {
            lock (visibilityChangesLock)
            {
                if (sender is IConfigurationSubItem configurationSubItem &&
                    e.PropertyName == nameof(IConfigurationSubItem.IsVisible) &&
                    configurationSubItem.IsVisible &&
                    !SelectedConfigurationSubItem.IsVisible)
                {
                    SelectedConfigurationSubItem = configurationSubItem;
                }
            }
        }

        /// <summary>
        /// Example: with items A, B, C and D, where C is selected and becomes hidden, the search
        /// checks B, then A, then D, and selects the first visible one it finds.
        /// </summary>
        private void HandleSelectedConfigurationSubItemIsVisibleChanged(object sender, PropertyChangedEventArgs e)
        {
            lock (visibilityChangesLock)
            {
                if (!(sender is IConfigurationSubItem selectedConfigurationSubItem) ||
                    e.PropertyName != nameof(IConfigurationSubItem.IsVisible) ||
                    selectedConfigurationSubItem.IsVisible)
                {
                    return;
                }

                // The current selected item is no longer visible; find another one to show
                var index = ConfigurationSubItems.IndexOf(selectedConfigurationSubItem);

                // First search all items prior to the current selection
                for (var i = index - 1; i >= 0; i--)
                {
                    var p = ConfigurationSubItems[i];
                    if (p.IsVisible)
                    {
                        SelectedConfigurationSubItem = p;
                        return;
                    }
                }

                // Now search all items after the current selection
                for (var i = index + 1; i < ConfigurationSubItems.Count; i++)
                {
                    var p = ConfigurationSubItems[i];
                    if (p.IsVisible)
                    {
                        SelectedConfigurationSubItem = p;
                        return;
                    }
                }

                // Reached only when no other item is visible; the first item is selected even if
                // it is itself hidden.
                SelectDefaultConfigurationSubItem();
            }
        }

        /// <summary>
        /// Selects the first item in list order, or null when the list is empty.
        /// </summary>
        private void SelectDefaultConfigurationSubItem()
        {
            SelectedConfigurationSubItem = ConfigurationSubItems.FirstOrDefault();
        }
    }
}
