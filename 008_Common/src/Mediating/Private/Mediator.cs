/*
 * Relays published data to subscribers over one shared subject: NotifyNewData pushes each item and
 * DataObservable filters the stream by type, so subscribers see only matching items published
 * after they subscribe.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Telvonex.Core.DependencyInjection;

namespace Common.Mediating.Private
{
  /// <inheritdoc />
  [SingleInstance]
  internal class Mediator : IMediator, IDisposable
  {
    private readonly Subject<IMediatorData> dataSubject = new Subject<IMediatorData>();

    /// <inheritdoc />
    public void NotifyNewData(IMediatorData mediatorData)
    {
      dataSubject.OnNext(mediatorData);
    }

    /// <inheritdoc />
    public IObservable<T> DataObservable<T>()
      where T : IMediatorData
    {
      return dataSubject.OfType<T>();
    }

    public void Dispose()
    {
      dataSubject.Dispose();
    }
  }
}
