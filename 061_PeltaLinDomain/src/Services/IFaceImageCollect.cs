/*
 * Stores a face image by name, with default folder and customer values.
 */
using System.Drawing;

namespace PeltaLin.Domain.Services
{
    public interface IFaceImageCollect
    {
        void Collect(Image bitmap, string imageName, string floder = "faces", string customerUid = "0");
    }
}
