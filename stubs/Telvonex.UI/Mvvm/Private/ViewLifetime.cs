// Stand-in for the maker's Telvonex.UI library (not part of this commit): runs a view model's load
// hooks (OnLoaded, OnLoadedAsync; OnUnloaded, OnUnloadedAsync) when a view that shows it loads and
// unloads (on load it also sets the view model's View). The view is the element whose DataContext is the view model and whose nearest parent that
// is not a content presenter shows another one, so the elements inside a view do not repeat the hooks
// (a content presenter takes its content as DataContext, so its template root is the view).
// It hooks WPF only once WPF runs in the process; without WPF (the tests) it does nothing.
namespace Telvonex.UI.Mvvm.Private
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    internal static class ViewLifetime
    {
        private static readonly object Locker = new object();
        private static bool registered;

        public static bool IsWpfLoaded()
        {
            return AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "PresentationFramework");
        }

        public static void EnsureRegistered()
        {
            if (registered || !IsWpfLoaded())
            {
                return;
            }

            lock (Locker)
            {
                if (!registered)
                {
                    Register();
                    registered = true;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Register()
        {
            EventManager.RegisterClassHandler(typeof(FrameworkElement), FrameworkElement.LoadedEvent, new RoutedEventHandler(OnViewLoaded), true);
            EventManager.RegisterClassHandler(typeof(FrameworkElement), FrameworkElement.UnloadedEvent, new RoutedEventHandler(OnViewUnloaded), true);
        }

        private static void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource == sender && FindViewModel((FrameworkElement)sender) is ViewModelBase viewModel)
            {
                viewModel.View = new ElementView((FrameworkElement)sender);
                viewModel.OnLoaded();
                viewModel.OnLoadedAsync().FailOnFaulted();
            }
        }

        private static void OnViewUnloaded(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource == sender && FindViewModel((FrameworkElement)sender) is ViewModelBase viewModel)
            {
                viewModel.OnUnloaded();
                viewModel.OnUnloadedAsync().FailOnFaulted();
            }
        }

        private static ViewModelBase FindViewModel(FrameworkElement element)
        {
            if (element is ContentPresenter || !(element.DataContext is ViewModelBase viewModel))
            {
                return null;
            }

            var parent = Parent(element);
            while (parent is ContentPresenter)
            {
                parent = Parent(parent);
            }

            return parent == null || parent.DataContext != viewModel ? viewModel : null;
        }

        private static FrameworkElement Parent(FrameworkElement element)
        {
            return (VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element)) as FrameworkElement;
        }

        private sealed class ElementView : IView
        {
            public ElementView(IInputElement element)
            {
                this.Element = element;
            }

            public IInputElement Element { get; }
        }
    }
}
