/*
 * Adapts face clients that detect on a Bitmap passed by reference, and that identify from a
 * Bitmap, to the Image and Base64 forms of IFaceDetect and IFaceIdentify. Both detect classes
 * share FaceImages.Detect. Identification decodes the Base64 text into a bitmap that lives only
 * for the call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services.Implementations
{
    // The cloud face clients of the older form (DetectFace(ref Bitmap), IdentifyFace(Bitmap, confidence))
    // answer the built IFaceDetect/IFaceIdentify: the image is handed over as a bitmap and the
    // detected face crop, or the identified persons, come back.

    public partial class TencentCloudFaceDetect
    {
        bool IFaceDetect.DetectFace(Image source, out Image newImage)
        {
            return FaceImages.Detect(source, out newImage, DetectFace);
        }
    }

    public partial class YouTuFaceDetectcs
    {
        bool IFaceDetect.DetectFace(Image source, out Image newImage)
        {
            return FaceImages.Detect(source, out newImage, DetectFace);
        }
    }

    public partial class TencentCloudFaceIdentify
    {
        bool IFaceIdentify.IdentifyFace(string imageBase64, decimal confidence, out IList<IdentifyItem> identifyItemList)
        {
            identifyItemList = new List<IdentifyItem>();
            if (string.IsNullOrEmpty(imageBase64))
            {
                return false;
            }
            // Invalid Base64 text makes Convert.FromBase64String throw FormatException, and
            // nothing here catches it.
            using (var stream = new MemoryStream(Convert.FromBase64String(imageBase64)))
            using (var image = new Bitmap(stream))
            {
                identifyItemList = IdentifyFace(image, confidence) ?? new List<IdentifyItem>();
            }
            // True only when at least one person came back; a null reply was already turned into
            // an empty list above.
            return identifyItemList.Count > 0;
        }
    }

    internal static class FaceImages
    {
        internal delegate bool DetectByRef(ref Bitmap image);

        internal static bool Detect(Image source, out Image newImage, DetectByRef detect)
        {
            newImage = null;
            if (source == null)
            {
                return false;
            }
            var bitmap = new Bitmap(source);
            // Detection runs on a copy of source, and the delegate may swap bitmap by reference.
            // Whatever it leaves is disposed on failure or handed out as newImage on success;
            // after that the caller owns newImage.
            if (!detect(ref bitmap))
            {
                bitmap.Dispose();
                return false;
            }
            newImage = bitmap;
            return true;
        }
    }
}
