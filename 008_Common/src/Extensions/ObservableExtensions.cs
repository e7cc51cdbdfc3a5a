using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows.Input;
using Common.KeyboardManagement;

namespace Common.Extensions
{
    public static class ObservableExtensions
    {
        /// <summary>
        /// Passes an element on, then drops every element that comes within <paramref name="interval"/> of the last one passed.
        /// </summary>
        public static IObservable<T> BackOff<T>(this IObservable<T> source, TimeSpan interval, IScheduler scheduler = null)
        {
            var clock = scheduler ?? Scheduler.Default;
            return Observable.Defer(() =>
            {
                DateTimeOffset? lastPassed = null;
                return source.Where(_ =>
                {
                    var now = clock.Now;
                    if (lastPassed.HasValue && now - lastPassed.Value < interval)
                    {
                        return false;
                    }

                    lastPassed = now;
                    return true;
                });
            });
        }

        /// <summary>
        /// The key presses of the key with exactly the given modifier keys.
        /// </summary>
        public static IObservable<KeyboardEvent> Where(this IObservable<KeyboardEvent> source, Key key, ModifierKeys modifierKeys = ModifierKeys.None)
        {
            return Observable.Where(source, e => e.Key == key && e.ModifierKeys == modifierKeys);
        }

        /// <summary>
        /// The property's new value each time the source raises PropertyChanged for it (or for all properties);
        /// the value it has when subscribed is not sent.
        /// </summary>
        public static IObservable<TProperty> ToObservable<TSource, TProperty>(this TSource source, Expression<Func<TSource, TProperty>> property)
            where TSource : INotifyPropertyChanged
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            var name = ((MemberExpression)body).Member.Name;
            var read = property.Compile();
            return Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                    handler => source.PropertyChanged += handler,
                    handler => source.PropertyChanged -= handler)
                .Where(e => string.IsNullOrEmpty(e.EventArgs.PropertyName) || e.EventArgs.PropertyName == name)
                .Select(_ => read(source));
        }
    }
}
