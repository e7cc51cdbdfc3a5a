using System;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.ToolBar
{
    /// <summary>
    /// ViewModel for <see cref="DatePickerControl"/>.
    /// </summary>
    [SingleInstance]
    internal interface IDatePickerControlViewModel : IViewModelBase
    {
        /// <summary>Raised when the date changes.</summary>
        event EventHandler DateChanged;

        /// <summary>
        /// Current date.
        /// </summary>
        DateTime CurrentDate { get; set; }

        /// <summary>
        /// String representation of Current date.
        /// </summary>
        string DateString { get; }

        /// <summary>
        /// Move to next day.
        /// </summary>
        RelayCommandAsync NextDayCommandAsync { get; }

        /// <summary>
        /// Move to previous day.
        /// </summary>
        RelayCommandAsync PreviousDayCommandAsync { get; }

        /// <summary>
        /// Refresh timelines, images and cameras when timeline is refreshed.
        /// </summary>
        RelayCommandAsync RefreshCommandAsync { get; }

        /// <summary>
        /// Refreshes the camera list contents.
        /// </summary>
        Task RefreshAsync();

        /// <summary>
        /// Tomorrow as <see cref="DateTime"/>.
        /// </summary>
        DateTime TomorrowDate { get; }

        /// <summary>
        /// Next day can be selected in the date picker.
        /// </summary>
        bool IsNextDaySelectable { get; }
    }
}
