/*
 * Copies the three object-filter settings of a Vmd4Configuration into properties the dialog can
 * bind to and edit; each setting is an on/off flag plus its values. The values are held through
 * the base class's Get and Set. No detection or exclude area data is taken over.
 */
namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.Vmd4
{
    using CameraCompanion.Recordings.MotionDetection.Private.Configuration.Vmd4;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// ViewModel class for <see cref="Vmd4Configuration"/>.
    /// </summary>
    internal class Vmd4ConfigurationViewModel : ViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Vmd4ConfigurationViewModel"/> class.
        /// </summary>
        /// <param name="vmd4Configuration">The vmd4 configuration to base viewmodel on.</param>
        public Vmd4ConfigurationViewModel(Vmd4Configuration vmd4Configuration)
        {
            // Only the seven filter values are read from the configuration; its areas are ignored
            // here.
            SwayingObjectsFilterEnabled = vmd4Configuration.SwayingObjectsFilterEnabled;
            SwayingObjectsDistance = vmd4Configuration.SwayingObjectsDistance;

            ShortLivedObjectsFilterEnabled = vmd4Configuration.ShortLivedObjectsFilterEnabled;
            ShortLivedObjectsTime = vmd4Configuration.ShortLivedObjectsTime;

            SmallObjectsFilterEnabled = vmd4Configuration.SmallObjectsFilterEnabled;
            SmallObjectsHeight = vmd4Configuration.SmallObjectsHeight;
            SmallObjectsWidth = vmd4Configuration.SmallObjectsWidth;
        }

        public bool SwayingObjectsFilterEnabled
        {
            get => Get<bool>();

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Mirrors the configuration value that GetFilters sends as the distanceSwayingObject
        /// filter.
        /// </summary>
        public int SwayingObjectsDistance
        {
            get => Get<int>();

            set
            {
                Set(value);
            }
        }

        public bool ShortLivedObjectsFilterEnabled
        {
            get => Get<bool>();

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Mirrors the configuration value that GetFilters sends as the timeShortLivedLimit filter.
        /// </summary>
        public int ShortLivedObjectsTime
        {
            get => Get<int>();

            set
            {
                Set(value);
            }
        }

        public bool SmallObjectsFilterEnabled
        {
            get => Get<bool>();

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Mirrors the second element of the sizePercentage filter value; SmallObjectsWidth is the
        /// first.
        /// </summary>
        public int SmallObjectsHeight
        {
            get => Get<int>();

            set
            {
                Set(value);
            }
        }

        public int SmallObjectsWidth
        {
            get => Get<int>();

            set
            {
                Set(value);
            }
        }
    }
}
