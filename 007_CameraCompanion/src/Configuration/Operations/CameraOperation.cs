/*
 * Wraps a delegate that acts on a Camera as an operation object, in an untyped form and in a form
 * that yields TResult. Running either form just calls the delegate with the camera and
 * cancellation token and returns its task. Both forms report an empty description and name
 * themselves after the delegate's target type and method.
 */
namespace CameraCompanion.Configuration.Operations
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Cameras;

    public class CameraOperation : ICameraOperation
    {
        private readonly Func<Camera, CancellationToken, Task> operationProvider;

        public CameraOperation(Func<Camera, CancellationToken, Task> operationProvider)
        {
            this.operationProvider = operationProvider;
        }

        public string Description => string.Empty;

        public Task RunAsync(Camera subject, CancellationToken ct) => operationProvider.Invoke(subject, ct);

        /// <summary>
        /// Builds text such as "Foo.Bar" for a delegate bound to method Bar on an instance of Foo,
        /// from the target object's runtime type and the method name.
        /// </summary>
        public override string ToString() => $"{operationProvider.Target.GetType().Name}.{operationProvider.Method.Name}";
    }

    public class CameraOperation<TResult> : ICameraOperation<TResult>
    {
        private readonly Func<Camera, CancellationToken, Task<TResult>> operationProvider;

        public CameraOperation(Func<Camera, CancellationToken, Task<TResult>> operationProvider)
        {
            this.operationProvider = operationProvider;
        }

        public string Description => string.Empty;

        public Task<TResult> RunAsync(Camera subject, CancellationToken ct) => operationProvider.Invoke(subject, ct);

        public override string ToString() =>
            $"{operationProvider.Target.GetType().Name}.{operationProvider.Method.Name}";
    }
}
