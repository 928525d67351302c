/*
 * Holds an image for a print template and prepares it lazily: ImageData and ImageFileName call
 * OnPaint under a shared lock until a bitmap exists. OnPaint first tries imagePath, a path
 * relative to the executable folder, downloading the file if it is missing. Next it tries an
 * explicit image file. If neither path is set, it saves a bitmap already in imageData as a
 * temporary .bmp. After loading, it shrinks the bitmap to fit Width by Height, leaving Padding at
 * the sides. Dispose frees the bitmap and deletes the file only when it is temporary. Subclasses
 * fill imageData themselves and then call base.OnPaint to get the scaling and the temp file.
 */
using System;
using System.Threading.Tasks;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    using System.Drawing;

    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos;

    public class ImageCell : ITemplateCell, IEscPosImageSource, IDisposable
    {
        /// <summary>
        /// Either a bitmap file given to the constructor or the temporary .bmp that OnPaint creates
        /// for a generated bitmap.
        /// </summary>
        protected string imageFile = null;
        protected Bitmap imageData = null;
        /// <summary>
        /// When true, Dispose deletes imageFile, so it must only be set for files this cell
        /// created.
        /// </summary>
        protected bool isTempImage;

        /// <summary>
        /// Relative to the executable's folder; OnPaint resolves it and may download it.
        /// </summary>
        public string imagePath;
        /// <summary>
        /// One lock guards lazy painting and Dispose; ImageLock exposes it so other code can hold
        /// the image steady while using it.
        /// </summary>
        private object imageDataLock = new object();
        public virtual double Width { get; protected set; } = 300;
        public virtual double Height { get; protected set; } = 300;

        /// <summary>
        /// Leaves both paths null, so a subclass must put a bitmap in imageData before calling
        /// base.OnPaint.
        /// </summary>
        protected ImageCell()
        {
        }

        /// <summary>
        /// content is a bitmap file path loaded by OnPaint; nothing is read until the image is
        /// first requested.
        /// </summary>
        public ImageCell(string content, double width, double height)
        {
            this.imageFile = content;
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// Width and Height keep their 300 defaults here.
        /// </summary>
        public ImageCell(string imagePath)
        {
            this.imagePath = imagePath;
        }



        public double Padding { get; set; }

        public int PointInRow { get; set; }

        public CellAlign Align { get; set; }

        public virtual ContentType ContentType
        {
            get
            {
                return ContentType.Image;
            }
        }

        /// <summary>
        /// Reading this runs OnPaint while the image is not yet prepared, which may create the
        /// bitmap and write a temporary file.
        /// </summary>
        public virtual string ImageFileName
        {
            // Repaints while no bitmap exists, or while neither path is set so that a generated
            // bitmap is first written to its temp file. If the image path cannot be resolved or
            // downloaded, imageData stays null and every read repeats OnPaint, including the
            // download wait.
            get
            {
                lock (this.imageDataLock)
                {
                    if (this.imageData == null
                        || (string.IsNullOrEmpty(this.imagePath) && string.IsNullOrEmpty(this.imageFile)))
                    {
                        OnPaint();
                    }
                }
                return imageFile;
            }
        }

        public Bitmap ImageData
        {
            get
            {
                // Double-checked: the outer test skips the lock once a bitmap exists. The result
                // can still be null when no source produced an image.
                if (this.imageData == null)
                {
                    lock (this.imageDataLock)
                    {
                        if (this.imageData == null)
                        {
                            this.OnPaint();
                        }
                    }
                }
                return imageData;
            }
        }

        public RecF RecF { get; set; }

        public object ImageLock
        {
            get
            {
                return this.imageDataLock;
            }
        }

        /// <summary>
        /// occur on paint image cell.
        /// </summary>
        protected virtual void OnPaint()
        {
            // Saving is deferred to the end so the file holds the scaled bitmap, not the original.
            bool saveTempImage = false;
            if (!string.IsNullOrEmpty(this.imagePath))
            {
                if (this.imageData == null)
                {
                    // exePath ends with a backslash, and imagePath is appended to it unchanged.
                    var exePath = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + "\\";
                    string path = exePath + this.imagePath;
                    // A path that resolves outside the executable folder, for example one starting
                    // with "..\\", is ignored and no image is loaded.
                    if (IsInsideFolder(exePath, path))
                    {
                        if (!System.IO.File.Exists(path))
                        {
                            // Waits at most about three seconds for the download.
                            CheckImageDownload(this.imagePath, path);
                        }
                        // Checked again because the download may fail or not finish within the
                        // wait.
                        if (System.IO.File.Exists(path))
                        {
                            // The file is copied into a new Bitmap. The Image loaded from the file
                            // itself is disposed right away.
                            using (Image img = Image.FromFile(path))
                            {
                                imageData = new Bitmap(img);
                            }
                        }
                    }
                }
            }
            else if (this.imageData == null && !string.IsNullOrEmpty(this.imageFile))
            {
                this.imageData = new Bitmap(this.imageFile);
            }
            else if (string.IsNullOrEmpty(this.imageFile) && this.imageData != null)
            {
                // A generated bitmap is saved as a uniquely named .bmp under
                // CommonApplicationData\PeltaLin\PrintTemp.
                this.isTempImage = true;
                string dirPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "PeltaLin\\PrintTemp");
                // Once imageFile is set, later OnPaint calls in the barcode and QR subclasses
                // return immediately, and ImageFileName stops repainting.
                this.imageFile = Path.Combine(dirPath, Guid.NewGuid().ToString("N") + ".bmp");
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                saveTempImage = true;
            }
            // Images that already fit inside the box and have no padding are left untouched.
            // Larger images, or any padding, trigger a redraw onto a new canvas.
            if (this.imageData != null 
                && this.Width > 0 
                && this.Height > 0
                && (this.imageData.Width > this.Width 
                    || this.imageData.Height > this.Height
                    || this.Padding > 0))
            {
                // Example with a 600x200 bitmap, a 300x300 box and Padding 10: the aspect 3
                // exceeds 1, so the first branch draws the image at 280x93 and makes the canvas
                // 300x93. Image x starts at 10, leaving white margins left and right.
                double oW = this.imageData.Width, oH = this.imageData.Height;
                // These locals shadow the properties: Width and Height here are the box minus
                // padding on both sides, while this.Width and this.Height are still the full box.
                double Width = this.Width - 2*Padding, Height = this.Height - 2 * Padding;
                double newWidth = oW, newHeight = oH;
                if (oW / oH > this.Width / this.Height)
                {
                    oH = oH * Width / oW;
                    oW = Width;

                    newHeight = newHeight * this.Width / newWidth;
                    newWidth = this.Width;
                }
                else
                {
                    oW = oW * Height / oH;
                    oH = Height;

                    newWidth = newWidth * this.Height / newHeight;
                    newHeight = Height;
                }

                // The canvas takes the unpadded width but the padded drawn height, so padding only
                // adds horizontal margins and the image sits at y = 0.
                Bitmap newImage = new Bitmap((int)newWidth, (int)oH);
                using (Graphics g = Graphics.FromImage(newImage))
                {
                    // Fills the canvas white first, so areas the image does not cover print white
                    // instead of transparent.
                    using (Brush b = new SolidBrush(Color.White))
                        g.FillRectangle(b, new Rectangle(0, 0, newImage.Width, newImage.Height));
                    g.DrawImage(this.imageData, new Rectangle((int)Padding, 0, (int)oW, (int)oH),
                        new Rectangle(0, 0, this.imageData.Width, this.imageData.Height),
                        GraphicsUnit.Pixel);
                }
                // The source bitmap is drawn first and only then disposed and replaced.
                this.imageData.Dispose();
                this.imageData = newImage;
            }
            if (saveTempImage)
            {
                this.imageData.Save(this.imageFile, ImageFormat.Bmp);
            }
        }

        /// <summary>
        /// Holds the image lock so it cannot interleave with lazy painting. It does nothing when no
        /// bitmap is loaded, including no file deletion. Only temporary files are deleted; a
        /// caller's image file stays. Any failure is logged, not thrown, and the finally block
        /// clears both fields either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            lock (this.imageDataLock)
            {
                if (disposing && this.imageData != null)
                {
                    var img = this.imageData;
                    this.imageData = null;
                    try
                    {
                        img.Dispose();
                        if (!string.IsNullOrEmpty(this.imageFile)
                            && System.IO.File.Exists(this.imageFile)
                            && this.isTempImage)
                        {
                            System.IO.File.Delete(this.imageFile);
                        }
                    }
                    catch (Exception err)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("释放打印单元相关图像资源时失败。", err);
                    }
                    finally
                    {
                        this.imageData = null;
                        this.imageFile = null;
                    }
                }
            }
        }

        /// <summary>
        /// Normalizes both paths and adds a trailing separator to the root, so "C:\app" does not
        /// match "C:\app2\x.png". The comparison is a case-insensitive prefix test.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string root = Path.GetFullPath(baseFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Flattens separators into the download file name, so "img/logo.png" becomes
        /// "img_logo.png". It creates the target folder, then runs the download on a background
        /// task and blocks for up to 3000 ms. The download can keep running after the wait ends,
        /// and the caller only learns the outcome by checking whether the file now exists.
        /// </summary>
        private void CheckImageDownload(string imagePath, string savePath)
        {
            string fileName = imagePath.Replace('/', '_').Replace('\\', '_');
            var dir = Path.GetDirectoryName(savePath);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            System.Threading.Tasks.Task.Factory.StartNew(new Action(() =>
            {
                var imageDownLoad = ObjectsContainer.GetObject<IPeltaLinImageDownloadService>(false);
                imageDownLoad.DownloadFile(imagePath, fileName, savePath);
            })).Wait(3000);
        }

        /// <summary>
        /// Disposes the bitmap and any temp file through Dispose(true) and skips finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}
