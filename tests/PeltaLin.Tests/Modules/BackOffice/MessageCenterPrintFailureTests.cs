/*
 * Checks the coordinator that decides whether a failed kitchen print task may pop up again. Also
 * checks the formatter that turns raw failure text into a product list and a last result.
 */
using PeltaLin.MessageCenterModule.ViewModels.PrintHistory;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    public class MessageCenterPrintFailureTests
    {
        [Fact]
        public void IgnoredTaskNeverPopsUpAgain_ClosedTaskMay()
        {
            var coordinator = new KitchenPrintFailedPopupCoordinator();
            Assert.True(coordinator.CanShow(new KitchenPrintFailedPopupRequest { PrintTaskId = "T1" }));
            coordinator.IgnoreCurrent();
            // Ids compare without regard to case, so the ignored T1 also blocks t1.
            Assert.False(coordinator.CanShow(new KitchenPrintFailedPopupRequest { PrintTaskId = "t1" }));

            Assert.True(coordinator.CanShow(new KitchenPrintFailedPopupRequest { PrintTaskId = "T2" }));
            coordinator.CloseCurrent();
            Assert.True(coordinator.CanShow(new KitchenPrintFailedPopupRequest { PrintTaskId = "T2" }));
            // A blank id is never shown.
            Assert.False(coordinator.CanShow(new KitchenPrintFailedPopupRequest { PrintTaskId = " " }));
        }

        [Fact]
        public void FailedProducts_AreTheNameLines_CountedInTheTitle()
        {
            PrintFailureTextFormatter.FormatFailedProducts("宫保鸡丁\r\n x2\r\n备注：少辣\r\n---\r\n米饭\r\n3", out var title, out var text);

            Assert.Equal("失败菜品（2）", title);
            // Of the six input lines, only two product names remain, and the title carries their
            // count.
            Assert.Equal("宫保鸡丁\r\n米饭", text);
        }

        [Fact]
        public void LastPrintResult_IsTheLastPartLeftAfterMarkers()
        {
            // Splits on both semicolon forms, drops the marker and returns the last part left.
            Assert.Equal("缺纸", PrintFailureTextFormatter.GetLastPrintResultMessage("超时；缺纸;[END:1]"));
        }
    }
}
