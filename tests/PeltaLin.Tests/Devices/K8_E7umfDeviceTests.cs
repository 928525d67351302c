using System.Reflection;
using PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments;
using Xunit;

namespace PeltaLin.Tests.Devices
{
    // E7umf.dll is not here, so only the steps before fw_init run.
    public class K8_E7umfDeviceTests
    {
        [Fact]
        public void APortNameThatDoesNotParseIsNotReportedAsConnected()
        {
            var connect = typeof(K8_E7umfDevice).GetMethod("ConnectToDevice", BindingFlags.Instance | BindingFlags.NonPublic);

            Assert.False((bool)connect.Invoke(new K8_E7umfDevice(), new object[] { "COMX", 9600 }));
        }
    }
}
