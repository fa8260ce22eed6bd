using Xunit;

namespace Game.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void EngineStandInLoads()
        {
            Assert.Equal("UnityEngine", typeof(UnityEngine.Object).Assembly.GetName().Name);
        }
    }
}
