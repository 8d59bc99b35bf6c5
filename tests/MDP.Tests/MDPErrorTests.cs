using MDPAxLib;
using Xunit;

namespace MDP.Tests
{
    public class MDPErrorTests
    {
        [Fact]
        public void SetErrorThenSetNoErrorClearsTheError()
        {
            MDPError err = new MDPError();
            err.SetError(ErrorComponentID.MDP, MDPErrorID.InvalidParameter);
            Assert.True(err.IsError);
            err.SetNoError();
            Assert.False(err.IsError);
        }
    }
}
