/*
 * Checks that ConnModeTool reads a user's host mode once and keeps it until UpdateConnMode. It
 * also checks that an empty stored mode counts as "0", which opens only the offline connection.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication.Common;
using Xunit;

namespace PeltaLin.Tests.HostService
{
    public class ConnModeToolTests
    {
        class Tool : ConnModeTool
        {
            public string Stored = "";
            public int Reads;
            protected override string GetUserConfigFromDB(int userId, UserConfigKeys configType)
            {
                Reads++;
                return configType == UserConfigKeys.HostConnMode ? Stored : null;
            }
        }

        [Fact]
        public void ModeIsCachedUntilUpdatedAndEmptyMeansOfflineOnly()
        {
            var tool = new Tool();
            Assert.True(tool.IsOpenOfflineConn(1));
            Assert.False(tool.IsOpenOnlineConn(1));

            tool.Stored = "1";
            // Still "0": the value read while Stored was empty is cached, so the change to Stored
            // is not seen and Reads stays at 1.
            Assert.Equal("0", tool.GetHostConnMode(1));
            Assert.Equal(1, tool.Reads);

            tool.UpdateConnMode(1, "1");
            Assert.True(tool.IsOpenOnlineConn(1));
            Assert.False(tool.IsOpenOfflineConn(1));
            // The update caused exactly one more read, and that read picked up "1".
            Assert.Equal(2, tool.Reads);
        }
    }
}
