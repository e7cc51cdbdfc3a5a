/*
 * Test helpers that block on a Task and report through Asserter.Fail unless it ends the expected
 * way. Task.Wait wraps a fault or a cancellation in an AggregateException, so each helper inspects
 * the task's state inside the catch block. A task that completes normally reaches the final Fail
 * call.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;

namespace Common.Testing;

public static class AssertTask
{
    public static void WaitThrows<T>(Task task) where T : Exception
    {
        try
        {
            task.Wait();
        }
        catch (AggregateException e)
        {
            // Flatten unwraps nested AggregateExceptions, so a T thrown from an inner task still
            // matches.
            var innerException = e.Flatten().InnerException;
            // Cancellation is checked before the type test, so a canceled task fails here even
            // when T is an OperationCanceledException type.
            if (task.IsCanceled)
            {
                Asserter.Fail("Expected exception {0} but was canceled", typeof(T));
            }

            // The is test also accepts subclasses of T.
            if (innerException is T)
            {
                return;
            }

            Asserter.Fail("Expected type {0} was {1}, {2}", typeof(T), innerException?.GetType().ToString() ?? "<unknown>", e);
        }

        Asserter.Fail("Expected exception {0}, not thrown", typeof(T));
    }

    public static void WaitIsCanceled(Task task)
    {
        try
        {
            task.Wait();
        }
        catch (AggregateException e)
        {
            // A canceled task passes without any check of the exception type.
            if (task.IsCanceled)
            {
                return;
            }

            // Reports a task that faulted instead of being canceled, along with the full
            // exception.
            if (task.IsFaulted)
            {
                Asserter.Fail("Task was not canceled, had exception {0}", e);
            }
        }

        Asserter.Fail("Task completed OK but expected canceled");
    }
}
