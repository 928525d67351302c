/*
 * Supplies an image for printing and keeps both a bitmap and a file path for it. Each read of
 * ImageData or ImageFileName first calls OnPaint, which fills in whichever is missing. If
 * imagePath is set, it loads the bitmap from that path relative to the executable's folder.
 * Otherwise it loads the bitmap from the imageFile path, or, when there is a bitmap but no file,
 * writes a BMP under the common application data folder. Subclasses that generate bitmaps rely on
 * that last branch and set isTempImage so that Dispose removes the written file.
 */
using System;
using System.Drawing;
using System.IO;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    public class ImageCell : ITemplateCell, IDisposable
    {
        protected string imageFile;
        protected Bitmap imageData;
        protected string imagePath;

        public double Width { get; protected set; } = 300d;

        public double Height { get; protected set; } = 300d;

        /// <summary>
        /// True only when imageFile is a generated copy; only then does Dispose delete the file.
        /// </summary>
        protected bool isTempImage = false;

        protected ImageCell()
        {
        }

        public ImageCell(string content, double width, double height)
        {
            imageFile = content;
            Width = width;
            Height = height;
        }

        public ImageCell(string imagePath)
        {
            this.imagePath = imagePath;
        }

        public CellAlign Align { get; set; }

        public virtual ContentType ContentType
        {
            get { return ContentType.Image; }
        }

        public virtual string ImageFileName
        {
            get
            {
                OnPaint();
                return imageFile;
            }
        }

        public virtual Bitmap ImageData
        {
            get
            {
                OnPaint();
                return imageData;
            }
        }

        public RecF RecF { get; set; }

        protected virtual void OnPaint()
        {
            if (!String.IsNullOrEmpty(imagePath))
            {
                if (imageData == null)
                {
                    // The relative path is resolved against the executable's directory; if the
                    // file is missing, imageData stays null without an error, and imageFile stays
                    // null on this branch.
                    string filePath = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\";
                    if (File.Exists(filePath + this.imagePath))
                    {
                        using (var image = Image.FromFile(filePath + this.imagePath))
                        using (var src = new Bitmap(image))
                        {
                            // Copying into a new Bitmap lets the loaded image be disposed, which
                            // releases its hold on the file, while imageData keeps the pixels.
                            imageData = new Bitmap(image);
                        }
                    }
                }
            }
            else
            {
                if (imageData == null && !string.IsNullOrEmpty(imageFile))
                {
                    imageData = new Bitmap(imageFile);
                }
                else if (string.IsNullOrEmpty(imageFile) && imageData != null)
                {
                    // The file gets a fresh GUID name; after it is saved, imageFile is set, so
                    // this branch is not taken again on later reads.
                    isTempImage = true;
                    string directoryFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PeltaLin\\PrintTemp");

                    imageFile = Path.Combine(directoryFile, Guid.NewGuid().ToString("N") + ".bmp");
                    if (!Directory.Exists(directoryFile))
                    {
                        Directory.CreateDirectory(directoryFile);
                    }

                    imageData.Save(imageFile, System.Drawing.Imaging.ImageFormat.Bmp);
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (imageData != null)
                        imageData.Dispose();
                    if (!string.IsNullOrEmpty(imageFile))
                    {
                        if (File.Exists(imageFile) && isTempImage)
                        {
                            File.Delete(imageFile);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var services = LoggerFactory.GetLogger();
                services.ErrorAsync("释放打印单元相关图像资源时失败。", ex);
            }
            finally
            {
                // The fields are cleared in finally, so they are cleared even when disposing or
                // deleting throws, which the catch only logs.
                imageData = null;
                imageFile = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ImageCell()
        {
            // With false, Dispose releases and deletes nothing; it only clears the fields.
            Dispose(false);
        }
    }
}
