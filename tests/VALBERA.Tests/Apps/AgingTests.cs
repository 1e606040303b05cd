using VALBERA.Core;
using Xunit;

namespace VALBERA.Tests.Apps
{
    public class AgingTests
    {
        [Fact]
        public void OpeningTheBurnInTestLeavesTheDeviceSilent()
        {
            try
            {
                new VALBERA.App.Aging.Aging().Open();
                Assert.True(Sound.AgingExecuting);
            }
            finally
            {
                Sound.AgingExecuting = false;
            }
        }
    }
}
