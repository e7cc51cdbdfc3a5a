/*
 * Forwards IFailFastService.FailFast to ExceptionHandler.FailFast, which reports the failure and
 * may then end the process.
 */
using System;

namespace Common.ExceptionHandling.Private
{
    internal class FailFastService : IFailFastService
    {
        public void FailFast(string errorMessage, Exception fatalException)
        {
            ExceptionHandler.FailFast(errorMessage, fatalException);
        }
    }
}
