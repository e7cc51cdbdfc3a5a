/*
 * Persists a window's size, position and maximized state through a read-write setting, restoring
 * them when the view model loads and saving them when it unloads. Loading applies the stored
 * values and resets them to NaN when the window would be under 200 pixels in either dimension or
 * more than 5 pixels past its screen's working area. A centred default is computed whenever a
 * value is NaN. Saving repeats the validity test first, and subclasses may call
 * ResetWindowSizeAndPosition to clear the geometry to NaN.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Common.Help;
using Common.Settings;
using System.Windows;

namespace CameraCompanion.Common.UI.ConsistentDialogs
{
    internal abstract class ConsistentWindowViewModelBase : HelpEnabledWindowViewModelBase
    {
        private const int MaxPixelsOutsideScreen = 5;
        private const int MinPixelsWindowHeight = 200;
        private const int MinPixelsWindowWidth = 200;
        private const double DefaultHeightAndWidthFactor = 0.98;

        private readonly IReadWriteSetting<WindowPropertiesSerializable> dialogSettings;

        protected ConsistentWindowViewModelBase(IReadWriteSetting<WindowPropertiesSerializable> dialogSettings, IHelpService helpService, HelpId helpId) : base(helpId, helpService)
        {
            dialogSettings.RequiresNotNull(nameof(dialogSettings));

            this.dialogSettings = dialogSettings;
        }

        /// <summary>
        /// Only Normal-state writes are stored, so maximizing never overwrites the size the window
        /// returns to or the size saved on unload.
        /// </summary>
        public double Height
        {
            get { return Get<double>(); }
            set
            {
                if (State == WindowState.Normal)
                {
                    Set(value);
                }
            }
        }

        public double Width
        {
            get { return Get<double>(); }
            set
            {
                if (State == WindowState.Normal)
                {
                    Set(value);
                }
            }
        }

        public override void OnLoaded()
        {
            LoadAdjustProperties();

            // True on first run, because WindowPropertiesSerializable starts every value as NaN,
            // and also after loading has reset the geometry.
            if (HasDefaultSizeAndPosition())
            {
                SetInitialLocation();
                NotifyAllPropertiesChanged();
            }
        }

        public override void OnUnloaded()
        {
            // Validated before saving so that a window shrunk or dragged off-screen is stored as
            // NaN rather than restored that way.
            if (CheckIfWindowShouldBeRestored())
            {
                ResetWindowSizeAndPosition();
            }

            dialogSettings.Value = new WindowPropertiesSerializable
            {
                Height = Height,
                Left = Left,
                State = WindowStateConverter.ToStringFromWindowState(State),
                Top = Top,
                Width = Width
            };
        }

        protected bool HasDefaultSizeAndPosition()
        {
            return (double.IsNaN(Height) || double.IsNaN(Left) || double.IsNaN(Top) || double.IsNaN(Width));
        }

        protected virtual void SetInitialLocation()
        {
            // Normal comes first; otherwise the Height and Width assignments below would be
            // dropped by their setters.
            State = WindowState.Normal;
            var maxSize = DialogSizeHelper.GetMaxDialogSize(Application.Current.MainWindow);
            Height = maxSize.Height * DefaultHeightAndWidthFactor;
            Width = maxSize.Width * DefaultHeightAndWidthFactor;
            // Centres the window within the maximum area: for 1920 by 1040 at the origin, Height
            // is 1019.2, Width 1881.6, Top 10.4 and Left 19.2.
            Top = (maxSize.Height - Height) / 2 + maxSize.Y;
            Left = (maxSize.Width - Width) / 2 + maxSize.X;
        }

        protected void ResetWindowSizeAndPosition()
        {
            Log.Info("Resetting window size and position");

            Left = double.NaN;
            Top = double.NaN;
            Height = double.NaN;
            Width = double.NaN;
        }

        private void LoadAdjustProperties()
        {
            Log.Info("Loading window properties, State:{0}, Height:{1}, Width:{2}, Left:{3}, Top:{4}", 
                 this.dialogSettings.Value.State, 
                 this.dialogSettings.Value.Height, 
               this.dialogSettings.Value.Width, 
                    this.dialogSettings.Value.Left,
                    this.dialogSettings.Value.Top);
            // Applied before State, so the Height and Width writes land only if the view model is
            // already Normal.
            Top = dialogSettings.Value.Top;
            Left = dialogSettings.Value.Left;
            Height = dialogSettings.Value.Height;
            Width = dialogSettings.Value.Width;

            if (CheckIfWindowShouldBeRestored())
            {
                ResetWindowSizeAndPosition();
            }

            var state = WindowStateConverter.ToWindowState(dialogSettings.Value.State);
            // Any state but Maximized, including a stored Minimized, reopens as Normal; an unknown
            // string makes the converter throw.
            State = (state != WindowState.Maximized) ? WindowState.Normal : WindowState.Maximized;
        }

        private bool CheckIfWindowShouldBeRestored()
        {
            return IsTooSmall || IsMisplaced;
        }

        /// <summary>
        /// NaN dimensions compare false and so never trigger a reset here.
        /// </summary>
        private bool IsTooSmall => Height < MinPixelsWindowHeight || Width < MinPixelsWindowWidth;

        private bool IsMisplaced
        {
            get
            {
                // Find the screen that the dialog was positioned on last time
                // if it is no longer present a majority of its placed on the Primary Screen is returned
                var screen = System.Windows.Forms.Screen.FromRectangle(new System.Drawing.Rectangle((int)Left, (int)Top, (int)Width, (int)Height));

                // Working-area bounds are used, not full screen bounds, and each edge test allows
                // MaxPixelsOutsideScreen of overhang. For example, a Top of -5 against a
                // working-area Top of 0 passes, while -6 fails.
                return (IsOutsideOnTheLeft(screen) ||
                    IsOutsideOnTheRight(screen) ||
                    IsOutsideOnTheTop(screen) ||
                    IsOutsideOnTheBottom(screen));
            }
        }

        // The value set here determines how far the dialog must be moved outside of the screen before the position is restored
        private bool IsOutsideOnTheLeft(System.Windows.Forms.Screen screen)
        {
            return (Left < screen.WorkingArea.Left - MaxPixelsOutsideScreen);
        }

        private bool IsOutsideOnTheRight(System.Windows.Forms.Screen screen)
        {
            return (Left + Width > screen.WorkingArea.Right + MaxPixelsOutsideScreen);
        }

        private bool IsOutsideOnTheTop(System.Windows.Forms.Screen screen)
        {
            return (Top < screen.WorkingArea.Top - MaxPixelsOutsideScreen);
        }

        private bool IsOutsideOnTheBottom(System.Windows.Forms.Screen screen)
        {
            return (Top + Height > screen.WorkingArea.Bottom + MaxPixelsOutsideScreen);
        }
    }
}
