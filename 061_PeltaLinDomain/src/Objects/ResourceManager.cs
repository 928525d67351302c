/*
 * Adapts the shared CommonResourceManager to this application by answering its two overrides from
 * PosClientContext. It also exposes static shortcuts that forward image, icon and stream requests
 * to CommonResourceManager.Current. The static helpers act on whatever instance Current holds, not
 * necessarily this subclass, so Current must be set before they are used. Each helper returns
 * exactly what the matching Current method returns, with no conversion.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ResourceManager : PeltaLin.Infrastructure.CommonResourceManager
    {
        /// <summary>
        /// Tells the base class which assembly holds the bundled resources, taken from
        /// PosClientContext.
        /// </summary>
        public override System.Reflection.Assembly GetPeltaLinResourcesAssembly()
        {
            return PosClientContext.GetPeltaLinResourcesAssembly();
        }

        /// <summary>
        /// The application path the base class asks for, read from
        /// PosClientContext.ApplicationPath.
        /// </summary>
        public override string GetApplicationPath()
        {
            return PosClientContext.ApplicationPath;
        }

        public static System.IO.Stream GetStreamWithDefaultResources(string key)
        {
            return PeltaLin.Infrastructure.CommonResourceManager.Current.GetStreamWithDefaultResources(key);
        }

        public static System.Windows.Media.Imaging.BitmapImage GetImageSource(string imagePath)
        {
            return PeltaLin.Infrastructure.CommonResourceManager.Current.GetImageSource(imagePath);
        }
        /// <summary>
        /// disposeDefaultImage is passed through as given; Current decides how default images are
        /// treated.
        /// </summary>
        public static void DisposeImage(System.Drawing.Image img, bool disposeDefaultImage)
        {
            PeltaLin.Infrastructure.CommonResourceManager.Current.DisposeImage(img, disposeDefaultImage);
        }
        public static System.Drawing.Image CloneImage(System.Drawing.Image img)
        {
            return PeltaLin.Infrastructure.CommonResourceManager.Current.CloneImage(img);
        }
        public static System.Drawing.Image GetImageFormPath(string filePath)
        {
            return PeltaLin.Infrastructure.CommonResourceManager.Current.GetImageFormPath(filePath);
        }
        public static System.Windows.Media.Imaging.BitmapImage GetImageSourceFormPath(string imagePath)
        {
            return PeltaLin.Infrastructure.CommonResourceManager.Current.GetImageSourceFormPath(imagePath);
        }

        public static System.Drawing.Image GetImageWithDefaultResources(string key)
        {
            return PeltaLin.Infrastructure.CommonResourceManager.Current.GetImageWithDefaultResources(key);
        }

        public static System.Windows.Media.ImageSource GetImageSourceWithDefaultResources(string key)
        {
            return PeltaLin.Infrastructure.CommonResourceManager.Current.GetImageSourceWithDefaultResources(key);
        }

        /// <summary>
        /// Turns a GDI+ bitmap into a WPF ImageSource through Current.
        /// </summary>
        public static System.Windows.Media.ImageSource ChangeBitmapToImageSource(System.Drawing.Bitmap bitmap)
        {
            return PeltaLin.Infrastructure.CommonResourceManager.Current.ChangeBitmapToImageSource(bitmap);
        }

        /// <summary>
        /// The Base64 text goes to Current unchanged, and decoding happens there.
        /// </summary>
        public static System.Windows.Media.ImageSource Base64StringToImageSource(string base64Image)
        {
            return PeltaLin.Infrastructure.CommonResourceManager.Current.Base64StringToImageSource(base64Image);
        }

        public static System.Drawing.Icon GetIconWithDefaultResources(string key)
        {
            return PeltaLin.Infrastructure.CommonResourceManager.Current.GetIconWithDefaultResources(key);
        }


    }
}
