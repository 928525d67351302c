using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PeltaLin.Infrastructure
{
    /// <summary>
    /// Loads images, icons and streams from the resources assembly (keys such as
    /// "Images.Print.Batch.png", below its root namespace) and from files, for Windows Forms and
    /// WPF. An application installs its own subclass as Current; without one, a plain instance
    /// that reads the PeltaLin.Resources assembly is used.
    /// </summary>
    [Serializable]
    public class CommonResourceManager
    {
        private static CommonResourceManager current;

        public static CommonResourceManager Current
        {
            get { return current ?? (current = ObjectsContainer.GetObject<CommonResourceManager>(true) ?? new CommonResourceManager()); }
            set { current = value; }
        }

        public virtual Assembly GetPeltaLinResourcesAssembly()
        {
            try
            {
                return Assembly.Load("PeltaLin.Resources");
            }
            catch (IOException)
            {
                return null;
            }
        }

        /// <summary>
        /// The folder that relative file paths are read from.
        /// </summary>
        public virtual string GetApplicationPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// The resource stream for key, or null when the resources assembly has none.
        /// </summary>
        public Stream GetStreamWithDefaultResources(string key)
        {
            return GetResourceStream(GetPeltaLinResourcesAssembly(), key);
        }

        public Image GetImageWithDefaultResources(string key)
        {
            return ReadImage(GetStreamWithDefaultResources(key), true);
        }

        public ImageSource GetImageSourceWithDefaultResources(string key)
        {
            return ReadBitmapImage(GetStreamWithDefaultResources(key));
        }

        public Icon GetIconWithDefaultResources(string key)
        {
            using (Stream stream = GetStreamWithDefaultResources(key))
            {
                return stream == null ? null : new Icon(stream);
            }
        }

        /// <summary>
        /// A resource of the given assembly, named in full (e.g. "PeltaLin.X.Images.a.png").
        /// </summary>
        public Image GetImageFormResourceKey(Assembly assembly, string key)
        {
            return ReadImage(GetResourceStream(assembly, key), true);
        }

        /// <summary>
        /// A resource image ("Images.Placeholder.png" or "Images/Placeholder.png"), else the file at
        /// imagePath (relative to the application path); null when neither exists.
        /// </summary>
        public BitmapImage GetImageSource(string imagePath)
        {
            if (string.IsNullOrEmpty(imagePath))
            {
                return null;
            }
            return ReadBitmapImage(GetStreamWithDefaultResources(imagePath.TrimStart('/').Replace('/', '.'))) ?? GetImageSourceFormPath(imagePath);
        }

        /// <summary>
        /// The image file at imagePath, relative to the application path unless rooted; null when
        /// it does not exist.
        /// </summary>
        public BitmapImage GetImageSourceFormPath(string imagePath)
        {
            string file = GetFullPath(imagePath);
            return file == null ? null : ReadBitmapImage(new MemoryStream(File.ReadAllBytes(file)));
        }

        public BitmapImage GetImageSourceFormFilePath(string filePath)
        {
            return GetImageSourceFormPath(filePath);
        }

        public BitmapImage GetImageSourceFormDrive(string filePath)
        {
            return GetImageSourceFormPath(filePath);
        }

        /// <summary>
        /// The image file read into memory, so the file is not kept locked; null when missing.
        /// </summary>
        public Image GetImageFormPath(string filePath)
        {
            string file = GetFullPath(filePath);
            return file == null ? null : ReadImage(new MemoryStream(File.ReadAllBytes(file)), false);
        }

        /// <summary>
        /// Disposes img. Images of the resources assembly are shared defaults: they are disposed
        /// only when disposeDefaultImage is true.
        /// </summary>
        public void DisposeImage(Image img, bool disposeDefaultImage)
        {
            if (img == null || (!disposeDefaultImage && img.Tag as string == DefaultImageTag))
            {
                return;
            }
            img.Dispose();
        }

        public Image CloneImage(Image img)
        {
            return img == null ? null : new Bitmap(img);
        }

        public ImageSource ChangeBitmapToImageSource(Bitmap bitmap)
        {
            return ConvertBitmapToBitmapImage(bitmap);
        }

        public ImageSource Base64StringToImageSource(string base64Image)
        {
            if (string.IsNullOrEmpty(base64Image))
            {
                return null;
            }
            int comma = base64Image.IndexOf(',');
            if (base64Image.StartsWith("data:") && comma > 0)
            {
                base64Image = base64Image.Substring(comma + 1);
            }
            return ReadBitmapImage(new MemoryStream(Convert.FromBase64String(base64Image)));
        }

        /// <summary>
        /// The bitmap as a frozen WPF image (PNG encoded, so transparency is kept).
        /// </summary>
        public static BitmapImage ConvertBitmapToBitmapImage(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }
            var stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            return ReadBitmapImage(stream);
        }

        private const string DefaultImageTag = "PeltaLin.DefaultResource";

        private static Stream GetResourceStream(Assembly assembly, string key)
        {
            if (assembly == null || string.IsNullOrEmpty(key))
            {
                return null;
            }
            string name = assembly.GetManifestResourceNames()
                .FirstOrDefault(n => n.Equals(key, StringComparison.OrdinalIgnoreCase) || n.EndsWith("." + key, StringComparison.OrdinalIgnoreCase));
            return name == null ? null : assembly.GetManifestResourceStream(name);
        }

        private string GetFullPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string file = Path.IsPathRooted(path) ? path : Path.Combine(GetApplicationPath(), path);
            return File.Exists(file) ? file : null;
        }

        private static Image ReadImage(Stream stream, bool isDefault)
        {
            if (stream == null)
            {
                return null;
            }
            using (stream)
            using (Image image = Image.FromStream(stream))
            {
                return new Bitmap(image) { Tag = isDefault ? DefaultImageTag : null };
            }
        }

        private static BitmapImage ReadBitmapImage(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            using (stream)
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}
