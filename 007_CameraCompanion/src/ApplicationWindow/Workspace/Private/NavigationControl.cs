/*
 * Templated WPF navigation control. Its dependency properties carry commands, workspace flags, an
 * error count and display options that match the properties of the same names on
 * NavigationControlViewModel. The template is expected to contain RadioButtons named LiveButton
 * and RecordingsButton, which OnApplyTemplate tags according to which workspace is showing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.Core.Logging;

namespace CameraCompanion.ApplicationWindow.Workspace.Private
{
    internal class NavigationControl : ContentControl
    {
        /// <summary>
        /// Registered without metadata, so each property defaults to its type's default: Visible,
        /// null commands, false flags and 0 errors. This class attaches no change callbacks.
        /// </summary>
        public static readonly DependencyProperty WorkspaceNavigationVisibilityProperty = DependencyProperty.Register(nameof(WorkspaceNavigationVisibility), typeof(Visibility), typeof(NavigationControl));
        public static readonly DependencyProperty ShowLiveViewCommandProperty = DependencyProperty.Register(nameof(ShowLiveViewCommand), typeof(ICommand), typeof(NavigationControl));
        public static readonly DependencyProperty ShowRecordingsCommandProperty = DependencyProperty.Register(nameof(ShowRecordingsCommand), typeof(ICommand), typeof(NavigationControl));
        public static readonly DependencyProperty ShowConfigurationCommandProperty = DependencyProperty.Register(nameof(ShowConfigurationCommand), typeof(ICommand), typeof(NavigationControl));
        public static readonly DependencyProperty IsLiveViewWorkspaceShowingProperty = DependencyProperty.Register(nameof(IsLiveViewWorkspaceShowing), typeof(bool), typeof(NavigationControl));
        public static readonly DependencyProperty IsRecordingsWorkspaceShowingProperty = DependencyProperty.Register(nameof(IsRecordingsWorkspaceShowing), typeof(bool), typeof(NavigationControl));
        public static readonly DependencyProperty IsConfigurationWorkspaceShowingProperty = DependencyProperty.Register(nameof(IsConfigurationWorkspaceShowing), typeof(bool), typeof(NavigationControl));
        /// <summary>
        /// Holds a single total rather than per-product-type counts.
        /// </summary>
        public static readonly DependencyProperty ErrorCountProperty = DependencyProperty.Register(nameof(ErrorCount), typeof(int), typeof(NavigationControl));
        public static readonly DependencyProperty IsShowingTextsProperty = DependencyProperty.Register(nameof(IsShowingTexts), typeof(bool), typeof(NavigationControl));

        public Visibility WorkspaceNavigationVisibility
        {
            get => (Visibility)GetValue(WorkspaceNavigationVisibilityProperty);
            set => SetValue(WorkspaceNavigationVisibilityProperty, value);
        }
        
        public ICommand ShowLiveViewCommand
        {
            get => (ICommand)GetValue(ShowLiveViewCommandProperty);
            set => SetValue(ShowLiveViewCommandProperty, value);
        }

        public ICommand ShowRecordingsCommand
        {
            get => (ICommand)GetValue(ShowRecordingsCommandProperty);
            set => SetValue(ShowRecordingsCommandProperty, value);
        }
        
        public ICommand ShowConfigurationCommand
        {
            get => (ICommand)GetValue(ShowConfigurationCommandProperty);
            set => SetValue(ShowConfigurationCommandProperty, value);
        }

        public bool IsLiveViewWorkspaceShowing
        {
            get => (bool)GetValue(IsLiveViewWorkspaceShowingProperty);
            set => SetValue(IsLiveViewWorkspaceShowingProperty, value);
        }
        
        public bool IsRecordingsWorkspaceShowing
        {
            get => (bool)GetValue(IsRecordingsWorkspaceShowingProperty);
            set => SetValue(IsRecordingsWorkspaceShowingProperty, value);
        }
        
        public bool IsConfigurationWorkspaceShowing
        {
            get => (bool)GetValue(IsConfigurationWorkspaceShowingProperty);
            set => SetValue(IsConfigurationWorkspaceShowingProperty, value);
        }

        public int ErrorCount
        {
            get => (int)GetValue(ErrorCountProperty);
            set => SetValue(ErrorCountProperty, value);
        }
        
        public bool IsShowingTexts
        {
            get => (bool)GetValue(IsShowingTextsProperty);
            set => SetValue(IsShowingTextsProperty, value);
        }

        /// <summary>
        /// Looks up the two buttons in the applied template by name. FindName returns null when an
        /// element is absent, and the as cast gives null for an element that is not a RadioButton.
        /// </summary>
        public override void OnApplyTemplate()
        {
            var liveButton = Template.FindName("LiveButton", this) as RadioButton;
            var recordingsButton = Template.FindName("RecordingsButton", this) as RadioButton;

            // If either button is missing, no Tag is set and a warning is logged instead of
            // throwing.
            if (liveButton == null || recordingsButton == null)
            {
                Log.Warn("Error when loading navigation control.");
                return;
            }

            // Tag is set to the double 1.0: on LiveButton when recordings are showing, on both
            // buttons when configuration is showing, and on neither when live view is showing.
            // Tags are set only here, so they reflect the flags at the moment the template is
            // applied, and this class never changes them afterwards.
            if (IsRecordingsWorkspaceShowing)
            {
                liveButton.Tag = 1d;
            }
            else if (IsConfigurationWorkspaceShowing)
            {
                liveButton.Tag = 1d;
                recordingsButton.Tag = 1d;
            }
        }
    }
}
