using System;
using System.Globalization;
using System.Windows.Input;
using System.Windows.Media;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a converter for converts a matrix transformation into a cursor.</summary>
    public class MatrixTransformToCursorConverter : OneWayValueConverter
    {
        /// <summary>Gets or sets the cursor no rotation.</summary>
        /// <value>The PTZ cursor no rotation</value>
        public Cursor CursorNoRotation { get; set; }

        /// <summary>Gets or sets the cursor rotation by 90 degree </summary>
        /// <value>The cursor rotation90</value>
        public Cursor CursorRotation90 { get; set; }

        /// <summary>Gets or sets the cursor rotation by 180 degree </summary>
        /// <value>The cursor rotation180</value>
        public Cursor CursorRotation180 { get; set; }

        /// <summary>Gets or sets the cursor rotation by 270 degree </summary>
        /// <value>The cursor rotation270</value>
        public Cursor CursorRotation270 { get; set; }

        /// <summary>
        /// Converts the target value to the source value, given the
        /// source type, the conversion parameter and the explicit culture.
        /// </summary>
        /// <param name="value">The target value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The conversion parameter.</param>
        /// <param name="culture">The explicit culture.</param>
        /// <returns>The source value.</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or a transform of another type is handled the same as no rotation.
            var transform = value as MatrixTransform;

            if (transform == null)
            {
                return CursorNoRotation;
            }

            // The identity matrix is checked first, so an unrotated transform never reaches the
            // rotation tests below.
            if (transform.Matrix.IsIdentity)
            {
                return CursorNoRotation;
            }

            // A 90 degree rotation shows as M12 = 1 and M21 = -1, for example cos 90 = 0 and sin
            // 90 = 1.
            if (IsAlmostEqual(transform.Matrix.M12, 1))
            {
                if (IsAlmostEqual(transform.Matrix.M21, -1))
                {
                    // This returns CursorRotation90 as it is, even if that cursor is null.
                    return this.CursorRotation90;
                }
            }

            // A 180 degree rotation shows as M11 = -1 and M22 = -1, because cos 180 = -1.
            if (IsAlmostEqual(transform.Matrix.M11, -1))
            {
                if (IsAlmostEqual(transform.Matrix.M22, -1))
                {
                    // If no 180 degree cursor is set, the unrotated cursor is used instead.
                    return this.CursorRotation180 ?? this.CursorNoRotation;
                }
            }

            // A 270 degree rotation shows as M12 = -1 and M21 = 1, the mirror of the 90 degree
            // case.
            if (IsAlmostEqual(transform.Matrix.M12, -1))
            {
                if (IsAlmostEqual(transform.Matrix.M21, 1))
                {   
                    //// Default to 90 degree rotation if default rotation is 270
                    return this.CursorRotation270 ?? this.CursorRotation90;
                }
            }

            // No valid transformation received
            return null;
        }

        /// <summary>
        /// Two values count as equal only when they differ by at most double.Epsilon. Values that
        /// are not exactly 1 or -1, such as scaled or skewed matrices, therefore reach the final
        /// null return.
        /// </summary>
        private static bool IsAlmostEqual(double leftValue, double rightValue)
        {
            return Math.Abs(leftValue - rightValue) <= double.Epsilon;
        }
    }
}
