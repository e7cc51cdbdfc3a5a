/*
 * Contract for reporting a fatal error, given a message and the exception that caused it.
 */
using System;

namespace Common.ExceptionHandling
{
    public interface IFailFastService
    {
        void FailFast(string errorMessage, Exception fatalException);
    }
}
