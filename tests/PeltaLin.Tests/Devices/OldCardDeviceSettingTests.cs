/*
 * Setting IntPort to 3 must read back as 3 and make Port the matching COM name, COM3.
 */
using PeltaLin.POSExternalDeviceServiceFramework.CardDevices;
using Xunit;

namespace PeltaLin.Tests.Devices
{
    public class OldCardDeviceSettingTests
    {
        [Fact]
        public void APortNumberSetIsReadBackAndNamesThatComPort()
        {
            var setting = new OldCardDeviceSetting { IntPort = 3 };

            Assert.Equal(3, setting.IntPort);
            Assert.Equal("COM3", setting.Port);
        }
    }
}
