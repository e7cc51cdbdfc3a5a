/*
 * Checks that GetDefaultState takes its pan from the mounting, 180 for Desk and 0 for Ceiling, and
 * throws ArgumentException for NotApplicable.
 */
namespace Tests.MediaEngine
{
    using System;
    using Telvonex.MediaEngine.Dewarp.Data;
    using Xunit;

    public class DewarpPtzStateTests
    {
        [Fact]
        public void DefaultStateFollowsTheMountingAndRejectsAnUnknownOne()
        {
            Assert.Equal(180, DewarpPtzState.GetDefaultState(TiltOrientation.Desk).Pan);
            Assert.Equal(0, DewarpPtzState.GetDefaultState(TiltOrientation.Ceiling).Pan);
            Assert.Throws<ArgumentException>(() => DewarpPtzState.GetDefaultState(TiltOrientation.NotApplicable));
        }
    }
}
