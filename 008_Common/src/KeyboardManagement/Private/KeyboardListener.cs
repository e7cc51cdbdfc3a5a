/*
 * Turns WPF key-down events on the window that is active at construction time into an observable
 * stream of KeyboardEvent values. Each constructor attaches the handler to that window. The
 * handler drops auto-repeat presses unless allowed and pushes the key with the current modifiers
 * to the subject. Dispose detaches the handler and nulls the subject, so any later event becomes a
 * no-op through the null-conditional calls.
 */
namespace Common.KeyboardManagement.Private
{
    using global::System;
    using global::System.Reactive.Subjects;
    using global::System.Windows;
    using global::System.Windows.Input;
    using Telvonex.Core.Contracts;

    internal class KeyboardListener : IKeyboardListener, IDisposable
    {
        private readonly bool allowKeyRepetition;
        private readonly DependencyObject window;
        private Subject<KeyboardEvent> subject = new Subject<KeyboardEvent>();

        /// <summary>
        /// This constructor always drops repeated key-down events.
        /// </summary>
        public KeyboardListener()
        {
            this.window = GetActiveWindow();
            Parameter.RequiresNotNull(this.window);

            this.allowKeyRepetition = false;
            Keyboard.AddKeyDownHandler(this.window, this.HandleKeyDownEvent);
        }

        public KeyboardListener(bool allowKeyRepetition)
        {
            this.window = GetActiveWindow();
            Parameter.RequiresNotNull(this.window);

            this.allowKeyRepetition = allowKeyRepetition;
            Keyboard.AddKeyDownHandler(this.window, this.HandleKeyDownEvent);
        }

        public IObservable<KeyboardEvent> KeyDownObservable => this.subject;

        public void Dispose()
        {
            Keyboard.RemoveKeyDownHandler(this.window, this.HandleKeyDownEvent);

            this.subject?.Dispose();
            this.subject = null;
        }

        private void HandleKeyDownEvent(object sender, KeyEventArgs e)
        {
            if (this.allowKeyRepetition == false && e.IsRepeat)
            {
                return;
            }

            // Modifiers are read from Keyboard.Modifiers at delivery time, not from the event
            // arguments.
            this.subject?.OnNext(new KeyboardEvent(e.Key, Keyboard.Modifiers));
        }

        /// <summary>
        /// Returns the first window reporting IsActive. When none is active it falls back to
        /// MainWindow, which may be null, and the constructors reject null.
        /// </summary>
        private static Window GetActiveWindow()
        {
            foreach (Window window in Application.Current.Windows)
            {
                if (window.IsActive)
                {
                    return window;
                }
            }

            return Application.Current.MainWindow;
        }
    }
}
