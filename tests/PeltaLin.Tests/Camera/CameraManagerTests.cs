/*
 * Checks that CameraManager.GetDevice returns one shared device per name regardless of case,
 * numbers devices from 1 in the order they are first asked for, and that ReleaseDevices drops them
 * all and restarts the numbering.
 */
using PosCamera;
using Xunit;

namespace PeltaLin.Tests.Camera
{
    public class CameraManagerTests
    {
        [Fact]
        public void GetDevice_SharesOneDevicePerNameIgnoringCase_AndReleaseRestartsIds()
        {
            CameraManager.ReleaseDevices();
            var first = CameraManager.GetDevice("USB Camera");
            Assert.Same(first, CameraManager.GetDevice("usb camera"));
            Assert.Equal(2, CameraManager.GetDevice("Other Camera").Id);

            CameraManager.ReleaseDevices();
            Assert.Equal(1, CameraManager.GetDevice("Other Camera").Id);
            CameraManager.ReleaseDevices();
        }
    }
}
