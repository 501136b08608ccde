using FASTER.MotorPool.Resource;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// The motor pool resource strings resolve from the embedded resources of their assembly.
    /// </summary>
    public class MotorPoolResourceTests
    {
        [Fact]
        public void ExceedsTheMaxMeterLimitMessageResolves()
        {
            // Read by ClosedReservationCommand when it matches a meter reading failure.
            Assert.Equal("The reading exceeds the maximum meter limit.", DispatchReservationResource.ExceedsTheMaxMeterLimitMessage);
        }
    }
}
