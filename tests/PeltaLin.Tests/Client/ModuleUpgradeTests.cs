/*
 * Checks QueryPlugNameResult.GetMsg: the exact status "success" gives a fixed text, any other
 * status joins Messages with ';', and with no Messages there is a fixed fallback.
 */
using ModuleUpgrade.ModuleUpgrade.ModuleUpgradeModel;
using Xunit;

namespace PeltaLin.Tests.Client
{
    public class ModuleUpgradeTests
    {
        [Fact]
        public void PlugNameResultMessageFollowsStatusThenMessages()
        {
            var result = new QueryPlugNameResult { Status = "success", Messages = new[] { "ignored" } };
            Assert.Equal("成功", result.GetMsg());

            Assert.Equal("a;b", new QueryPlugNameResult { Status = "Success", Messages = new[] { "a", "b" } }.GetMsg());

            Assert.Equal("未知异常消息", new QueryPlugNameResult { Status = "fail" }.GetMsg());
        }
    }
}
