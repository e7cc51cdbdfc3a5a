// Stand-in for the maker's Telvonex.UI library (not part of this commit): message boxes whose answer
// is reported through UserInteractionTelemetry under the caller's telemetry name.
namespace Telvonex.UI.Telemetry
{
    using System.Windows;
    using Telvonex.UI.Mvvm;

    public static class ViewServiceTelemetryExtensions
    {
        private const string MessageBoxSource = "MessageBox";

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, string text, string caption,
            MessageBoxButton button, MessageBoxImage image, string telemetryName)
        {
            return viewService.ShowMessageBoxWithTelemetry(null, text, caption, button, image, MessageBoxResult.None, telemetryName);
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, string text, string caption,
            MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult, string telemetryName)
        {
            return viewService.ShowMessageBoxWithTelemetry(null, text, caption, button, image, defaultResult, telemetryName);
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, IViewModelBase owner, string text, string caption,
            MessageBoxButton button, MessageBoxImage image, string telemetryName)
        {
            return viewService.ShowMessageBoxWithTelemetry(owner, text, caption, button, image, MessageBoxResult.None, telemetryName);
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, IViewModelBase owner, string text, string caption,
            MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult, string telemetryName)
        {
            var result = owner == null
                ? viewService.ShowMessageBox(text, caption, button, image, defaultResult)
                : viewService.ShowMessageBox(owner, text, caption, button, image, defaultResult);
            UserInteractionTelemetry.Trigger(viewService, new UserInteractionEventArgs(telemetryName, MessageBoxSource, button.ToString(), result, null));
            return result;
        }
    }
}
