// Stand-in for PeltaLin.Camera.CameraDeviceBase, part of the PeltaLin.Camera capture library (the capture
// side that writes camera frames into shared memory), a camera device host that is not rebuilt here.
// Only the called members; it captures nothing.
using System;

namespace PeltaLin.Camera
{
    public class CameraDeviceBase : IDisposable
    {
        public CameraDeviceBase(int id, CameraDeviceInfo deviceInfo)
        {
            Id = id;
            DeviceInfo = deviceInfo;
        }

        public int Id { get; private set; }
        public CameraDeviceInfo DeviceInfo { get; private set; }
        public bool IsRunning { get; private set; }

        public int ResetWriteCounter()
        {
            return 0;
        }

        public void CheckReset()
        {
        }

        public void Dispose()
        {
            IsRunning = false;
        }
    }
}
