/*
 * Detects a face in an image and hands back a new image.
 */
using System.Drawing;

namespace PeltaLin.Domain.Services
{
    public interface IFaceDetect
    {
        bool DetectFace(Image source, out Image newImage);
    }
}
