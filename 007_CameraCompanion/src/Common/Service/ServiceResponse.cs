using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Telvonex.Core.Contracts;
using Telvonex.Core.Contracts.Private;

namespace CameraCompanion.Common.Service
{
    /// <summary>
    /// A simple implementation of a service response with valid successful return value.
    /// </summary>
    /// <typeparam name="T">The return type of the service which was executed.</typeparam>
    public struct ServiceResponse<T>
    {
        /// <summary>
        /// Holds default(T) for a failed response, so a caller must check Success rather than the
        /// value.
        /// </summary>
        private readonly T result;

        /// <summary>
        /// Creates a new service response with return value and success status
        /// </summary>
        /// <param name="result">The return value for the successfully executed service</param>
        public ServiceResponse(T result)
        {
            this.result = result;

            // The public constructor always marks success; a failure can only be made through
            // FailedResponse.
            Success = true;
        }

        /// <summary>
        /// Private so that a failed response can only come from FailedResponse, which always
        /// carries default(T).
        /// </summary>
        private ServiceResponse(T result, bool success)
        {
            this.result = result;

            Success = success;
        }

        /// <summary>
        /// Signifies whether or not the service execution was successful.
        /// </summary>
        public bool Success { get; }

        /// <summary>
        /// Returns a failed service response without return value or error message
        /// </summary>
        public static ServiceResponse<T> FailedResponse => new ServiceResponse<T>(default(T), false);

        /// <summary>
        /// Equality operator for <see cref="ServiceResponse{T}"/> type
        /// </summary>
        /// <param name="left">Left side of the equality operator</param>
        /// <param name="right">Right side of the equality operator</param>
        /// <returns>True if equal, false otherwise</returns>
        public static bool operator ==(ServiceResponse<T> left, ServiceResponse<T> right)
        {
            // Value equality: two responses are equal when both the result and the success flag
            // match.
            return left.Equals(right);
        }

        /// <summary>
        ///  Inequality operator for <see cref="ServiceResponse{T}"/> type
        /// </summary>
        /// <param name="left">Left side of the inequality operator</param>
        /// <param name="right">Right side of the inequality operator</param>
        /// <returns>True if not equal, false otherwise</returns>
        public static bool operator !=(ServiceResponse<T> left, ServiceResponse<T> right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// Gets the result returned by the service if the success state is true.
        /// </summary>
        /// <param name="result">The service result if success state is true, default otherwise.</param>
        /// <returns><c>True</c> if the service was successful, <c>false</c> otherwise.</returns>
        public bool TryGetResult(out T result)
        {
            // The result is handed out even when Success is false; it is then default(T).
            result = this.result;

            return Success;
        }

        /// <summary>
        /// Compares result first, then the success flag; a successful response holding default(T)
        /// still differs from FailedResponse because of the flag.
        /// </summary>
        [SuppressMessage("ReSharper", "StructCanBeMadeReadOnly")] //Cannot be readonly since it breaks the VisitServiceResulttDiffMatch Moq matcher. ReadonlyOnEqualsAndHashcCode also needs to be disabled in resharper config.
        public bool Equals(ServiceResponse<T> other)
        {
            return EqualityComparer<T>.Default.Equals(result, other.result) && Success == other.Success;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Boxed responses of a different type argument, or null, are never equal.
            if (obj is ServiceResponse<T> serviceResponse)
                return Equals(serviceResponse);

            return false;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Combines the result hash with the success flag, multiplying by the prime 397 to
            // spread bits; equal responses always give equal hashes.
            return (EqualityComparer<T>.Default.GetHashCode(result) * 397) ^ Success.GetHashCode();
        }
    }

    /// <summary>
    /// A simple response containing the success state of a service response. The service could also produce a service response with a return value if the response was successful.
    /// </summary>
    /// <typeparam name="TResult">Return type of the service result</typeparam>
    /// <typeparam name="TError">Enum value that could expalain an error during service execution</typeparam>
    public struct ServiceResponse<TResult, TError> where TError : Enum
    {
        /// <summary>
        /// default(TResult) for a failed response, so callers must check Success before using it.
        /// </summary>
        private readonly TResult result;

        /// <summary>
        /// Private so that responses are built only through CreateSuccessful and CreateFailed,
        /// which keep Error and result consistent with Success.
        /// </summary>
        private ServiceResponse(TResult result, TError error, bool success)
        {
            this.result = result;

            // On success Error holds default(TError), usually the enum member with value zero, so
            // Error alone cannot tell success from failure.
            Error = error;
            Success = success;
        }

        /// <summary>
        /// The error that occurred during the service execution, only valid if when <see cref="Success"/> is false.
        /// </summary>
        public TError Error { get; }

        /// <summary>
        /// Signifies whether or not the service execution was successful.
        /// </summary>
        public bool Success { get; }

        /// <summary>
        /// Equality operator for <see cref="ServiceResponse{T, T1}"/> type
        /// </summary>
        /// <param name="left">Left side of the equality operator</param>
        /// <param name="right">Right side of the equality operator</param>
        /// <returns>True if equal, false otherwise</returns>
        public static bool operator ==(ServiceResponse<TResult, TError> left, ServiceResponse<TResult, TError> right)
        {
            return left.Equals(right);
        }

        /// <summary>
        ///  Inequality operator for <see cref="ServiceResponse{T, T1}"/> type
        /// </summary>
        /// <param name="left">Left side of the inequality operator</param>
        /// <param name="right">Right side of the inequality operator</param>
        /// <returns>True if not equal, false otherwise</returns>
        public static bool operator !=(ServiceResponse<TResult, TError> left, ServiceResponse<TResult, TError> right)
        {
            // Defined through the equality operator so both operators always agree.
            return !(left == right);
        }

        /// <summary>
        /// Creates a successful service response with return value and success status
        /// </summary>
        /// <param name="result">The result returned by the successful service execution</param>
        /// <returns>A successful service response</returns>
        public static ServiceResponse<TResult, TError> CreateSuccessful(TResult result)
        {
            // Error is set to default(TError) since it only has meaning when Success is false.
            return new ServiceResponse<TResult, TError>(result, default(TError), true);
        }

        /// <summary>
        /// Creates a failed service response with an error message and no return value
        /// </summary>
        /// <param name="error">An value explaining what went wrong during exeucution</param>
        /// <returns>A failed service response</returns>
        public static ServiceResponse<TResult, TError> CreateFailed(TError error)
        {
            // The result is default(TResult); TryGetResult still returns it but reports false.
            return new ServiceResponse<TResult, TError>(default(TResult), error, false);
        }

        /// <summary>
        /// Gets the result returned by the service if the success state is true.
        /// </summary>
        /// <param name="result">The service result if success state is true, default otherwise.</param>
        /// <returns><c>True</c> if the service was successful, <c>false</c> otherwise.</returns>
        public bool TryGetResult(out TResult result)
        {
            // Writes the stored value even for a failed response, where it is default(TResult).
            result = this.result;

            return Success;
        }

        /// <inheritdoc />
        public bool Equals(ServiceResponse<TResult, TError> other)
        {
            // Compares result, Error and Success; a success with default values and a failure
            // created with default(TError) differ because of the flag.
            return EqualityComparer<TResult>.Default.Equals(result, other.result) && EqualityComparer<TError>.Default.Equals(Error, other.Error) && Success == other.Success;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj is ServiceResponse<TResult, TError> serviceResponse)
                return Equals(serviceResponse);

            return false;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Mixes result, Error and Success with the multiplier 397.
            return (((EqualityComparer<TResult>.Default.GetHashCode(result) * 397) ^ EqualityComparer<TError>.Default.GetHashCode(Error)) * 397) ^
                   Success.GetHashCode();
        }
    }
}
