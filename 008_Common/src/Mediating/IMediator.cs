/*
 * Publish-subscribe hub: NotifyNewData publishes a value, and DataObservable<T> returns an
 * observable for one IMediatorData type.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;

namespace Common.Mediating
{
    public interface IMediator
    {
        void NotifyNewData(IMediatorData mediatorData);

        IObservable<T> DataObservable<T>() where T : IMediatorData;
    }
}
