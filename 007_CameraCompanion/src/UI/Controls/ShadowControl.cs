/*
 * Declares a content control that carries a shadow width and a shadow strength for each of its
 * four sides as dependency properties, so styles and bindings can set and read them. The class
 * only registers and exposes these values; drawing comes from the default style picked up through
 * the overridden style key.
 */
using System.Windows;
using System.Windows.Controls;

namespace CameraCompanion.UI.Controls
{
    internal class ShadowControl : ContentControl
    {
        /// <summary>
        /// Widths for each side; they are registered without metadata, so each defaults to 0.0.
        /// </summary>
        public static readonly DependencyProperty LeftShadowWidthProperty;
        public static readonly DependencyProperty TopShadowWidthProperty;
        public static readonly DependencyProperty RightShadowWidthProperty;
        public static readonly DependencyProperty BottomShadowWidthProperty;

        /// <summary>
        /// Strengths for each side, also defaulting to 0.0; ShadowStrengthToOpacityMaskConverter
        /// clamps such values to the range 0 to 1 when turning them into a gradient alpha.
        /// </summary>
        public static readonly DependencyProperty LeftShadowStrengthProperty;
        public static readonly DependencyProperty TopShadowStrengthProperty;
        public static readonly DependencyProperty RightShadowStrengthProperty;
        public static readonly DependencyProperty BottomShadowStrengthProperty;

        /// <summary>
        /// Registration happens in the static constructor, so the fields are set before any
        /// instance or style refers to them. The registered names must match the CLR properties
        /// below for XAML to resolve them.
        /// </summary>
        static ShadowControl()
        {
            LeftShadowWidthProperty =
                DependencyProperty.Register(nameof(LeftShadowWidth), typeof(double), typeof(ShadowControl));
            TopShadowWidthProperty =
                DependencyProperty.Register(nameof(TopShadowWidth), typeof(double), typeof(ShadowControl));
            RightShadowWidthProperty =
                DependencyProperty.Register(nameof(RightShadowWidth), typeof(double), typeof(ShadowControl));
            BottomShadowWidthProperty =
                DependencyProperty.Register(nameof(BottomShadowWidth), typeof(double), typeof(ShadowControl));

            LeftShadowStrengthProperty =
                DependencyProperty.Register(nameof(LeftShadowStrength), typeof(double), typeof(ShadowControl));
            TopShadowStrengthProperty =
                DependencyProperty.Register(nameof(TopShadowStrength), typeof(double), typeof(ShadowControl));
            RightShadowStrengthProperty =
                DependencyProperty.Register(nameof(RightShadowStrength), typeof(double), typeof(ShadowControl));
            BottomShadowStrengthProperty =
                DependencyProperty.Register(nameof(BottomShadowStrength), typeof(double), typeof(ShadowControl));

            // Without this override, the control would use the ContentControl style instead of a
            // style keyed on ShadowControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ShadowControl),
                new FrameworkPropertyMetadata(typeof(ShadowControl)));
        }

        /// <summary>
        /// These wrappers only call GetValue and SetValue. XAML and bindings go straight to the
        /// dependency property, so any logic added here would be bypassed.
        /// </summary>
        public double LeftShadowWidth
        {
            get => (double)GetValue(LeftShadowWidthProperty);
            set => SetValue(LeftShadowWidthProperty, value);
        }

        public double TopShadowWidth
        {
            get => (double)GetValue(TopShadowWidthProperty);
            set => SetValue(TopShadowWidthProperty, value);
        }

        public double RightShadowWidth
        {
            get => (double)GetValue(RightShadowWidthProperty);
            set => SetValue(RightShadowWidthProperty, value);
        }

        public double BottomShadowWidth
        {
            get => (double)GetValue(BottomShadowWidthProperty);
            set => SetValue(BottomShadowWidthProperty, value);
        }

        public double LeftShadowStrength
        {
            get => (double)GetValue(LeftShadowStrengthProperty);
            set => SetValue(LeftShadowStrengthProperty, value);
        }

        public double TopShadowStrength
        {
            get => (double)GetValue(TopShadowStrengthProperty);
            set => SetValue(TopShadowStrengthProperty, value);
        }

        public double RightShadowStrength
        {
            get => (double)GetValue(RightShadowStrengthProperty);
            set => SetValue(RightShadowStrengthProperty, value);
        }

        public double BottomShadowStrength
        {
            get => (double)GetValue(BottomShadowStrengthProperty);
            set => SetValue(BottomShadowStrengthProperty, value);
        }
    }
}
