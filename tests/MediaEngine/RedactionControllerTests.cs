/*
 * Drives a RedactionController over the redaction proxy taken from a DirectShowBridge, then reads
 * the proxy back, so each check shows what the controller pushed into the graph.
 */
namespace Tests.MediaEngine
{
    using MediaEngine_Intermediate_DirectShow;
    using Telvonex.MediaEngine.Redaction;
    using Telvonex.MediaEngine.Redaction.Data;
    using Xunit;

    public class RedactionControllerTests
    {
        [Fact]
        public void MaskingReachesTheGraphAndARestoredStateReplacesIt()
        {
            // The bridge's callback ignores every notification, and the using block disposes the
            // bridge once the checks end.
            using (var bridge = new DirectShowBridge((code, param1, param2) => { }))
            {
                var graphRedaction = bridge.GetRedactionControlProxyBridge();
                var controller = new RedactionController(graphRedaction);

                var maskId = controller.CreateMask(MaskingEffect.Pixelated);
                controller.SetBackgroundMasking(MaskingEffect.Black);

                Assert.Equal((int)MaskingEffect.Black, graphRedaction.BackgroundMaskEffect);
                Assert.Equal(maskId, Assert.Single(controller.RedactionState.MaskStates).Id);

                // Setting a whole state makes the controller hold that very object, and the
                // object's background effect reaches the proxy, replacing Black.
                var savedState = new RedactionState { BackgroundMaskingEffect = MaskingEffect.Clear };
                controller.SetRedactionState(savedState);

                Assert.Equal((int)MaskingEffect.Clear, graphRedaction.BackgroundMaskEffect);
                Assert.Same(savedState, controller.RedactionState);
            }
        }
    }
}
