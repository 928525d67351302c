// Stand-in for PeltaLin.Camera.CameraDevice, part of the PeltaLin.Camera capture library (DirectShow
// capture into shared memory), a camera device host that is not rebuilt here. Only the called members;
// no frames are produced, so FillBuffer always reports that no frame was read.
using System;
using System.ComponentModel;

namespace PeltaLin.Camera
{
    public class CameraDevice : INotifyPropertyChanged, IDisposable
    {
        public const int NoFrameResult = 2;

        public CameraDevice(CameraDeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public CameraDeviceInfo DeviceInfo { get; private set; }
        public bool IsRunning { get; private set; }
        public System.Drawing.Size Resolution { get; set; }
        public int Width { get { return Resolution.Width; } }
        public int Height { get { return Resolution.Height; } }
        public System.Drawing.Imaging.PixelFormat CurrentPixelFormat { get { return System.Drawing.Imaging.PixelFormat.Format24bppRgb; } }
        public int SmBufferWidth { get { return Resolution.Width; } }
        public int SmBufferHeight { get { return Resolution.Height; } }

        public void Start()
        {
            if (Resolution.IsEmpty)
                Resolution = new System.Drawing.Size(640, 480);
            IsRunning = true;
        }

        public void Stop()
        {
            IsRunning = false;
        }

        public int FillBuffer(bool force, IntPtr buffer, int width, int height, int stride, out long smBufferTicks)
        {
            smBufferTicks = 0;
            return NoFrameResult;
        }

        protected void RaiseNotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
