// Stand-in for the maker's Telvonex.Core library (not part of this commit): the starting points of
// the task chains built with Then, Catch and Canceled.
namespace Telvonex.Core.Threading
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public static class TaskBuilder
    {
        public static Task Delay(TimeSpan delay, CancellationToken ct = default) => Task.Delay(delay, ct);

        public static Task Delay(int millisecondsDelay, CancellationToken ct = default) => Task.Delay(millisecondsDelay, ct);

        public static Task FromIsCompleted() => Task.CompletedTask;

        public static Task<T> FromResult<T>(T result) => Task.FromResult(result);
    }
}
