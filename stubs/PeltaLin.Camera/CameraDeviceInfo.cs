// Stand-in for PeltaLin.Camera.CameraDeviceInfo, part of the PeltaLin.Camera capture library (DirectShow
// capture into shared memory), a camera device host that is not rebuilt here. Only the called members.
namespace PeltaLin.Camera
{
    public class CameraDeviceInfo
    {
        public CameraDeviceInfo(string info)
        {
            Name = info;
            MonikerString = info;
        }

        public string Name { get; private set; }
        public string MonikerString { get; private set; }
    }
}
