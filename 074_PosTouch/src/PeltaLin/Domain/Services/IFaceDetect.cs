/*
 * Declares face detection on an Image, returning a new Image through out.
 */
using System.Drawing;

namespace PeltaLin.Domain.Services
{
    public interface IFaceDetect
    {
        bool DetectFace(Image source, out Image newImage);
    }
}
