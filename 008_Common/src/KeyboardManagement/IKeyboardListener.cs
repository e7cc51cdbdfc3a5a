/*
 * Exposes key-down events as an observable, and is disposable so the listener can be released.
 */
using System;

namespace Common.KeyboardManagement
{
    public interface IKeyboardListener : IDisposable
    {
        IObservable<KeyboardEvent> KeyDownObservable { get; }
    }
}
