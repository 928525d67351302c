/*
 * Declares collecting a named image; floder is "faces" and customerUid is "0" when the caller
 * leaves them out.
 */
using System.Drawing;

namespace PeltaLin.Domain.Services
{
    public interface IFaceImageCollect
    {
        void Collect(Image bitmap, string imageName, string floder = "faces", string customerUid = "0");
    }
}
