namespace Tests.Cameras
{
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.Common.Service;
    using CameraCompanion.SetupWizard.Onboarding.Private;
    using Xunit;

    public class SetupWizardTests
    {
        [Fact]
        public async Task OnboardingSucceedsOnlyWhenTheAddedDeviceAlsoConnects()
        {
            var added = Task.FromResult(new ServiceResponse<string>("device"));

            var neverConnected = await RemoteCallTaskHelper.WaitForCompletedAsync(added,
                Task.FromResult(ServiceResponse<bool>.FailedResponse), new CancellationTokenSource());
            Assert.False(neverConnected.Success);

            // A refused add stops the wait for the device at once.
            var waitForDevice = new CancellationTokenSource();
            var refused = await RemoteCallTaskHelper.WaitForCompletedAsync(Task.FromResult(ServiceResponse<string>.FailedResponse),
                Task.Delay(Timeout.Infinite, waitForDevice.Token), waitForDevice);
            Assert.False(refused.Success);

            var connected = await RemoteCallTaskHelper.WaitForCompletedAsync(added, Task.CompletedTask, new CancellationTokenSource());
            Assert.True(connected.TryGetResult(out var device) && device == "device");
        }
    }
}
