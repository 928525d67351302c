/*
 * Image element of the driven document: it loads or generates a System.Drawing image, keeps it
 * once created, and turns it into a sized WPF Image control for DriveRow. The barcode and QR code
 * subclasses override CreateImage and reuse the caching, conversion and sizing here. Template
 * attributes set margin, alignment, size and full-width mode.
 */
using System.Drawing;
using wpf = System.Windows;
using System.Windows.Media;
using System.Windows.Forms;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.DriveCells
{
    /// <summary>
    /// 图片Element
    /// </summary>
    public class ImageDriveCell : IDriveCell, IImageElement, IDriveAttributeContainer
    {
        /// <summary>
        /// For this class content names a file relative to the executable's folder; for subclasses
        /// it is the text to encode.
        /// </summary>
        public ImageDriveCell(string content)
        {
            this.content = content;
        }

        /// <summary>
        /// 图片元素内的图片内容，为相对于程序目录的图片路径或图片文件名称
        /// </summary>
        private string content;

        /// <summary>
        /// Filled on the first read of ImageData and reused afterwards.
        /// </summary>
        private Image imageData;

        /// <summary>
        /// 内容区域边距
        /// </summary>
        public DriveBlockMargin Margin { get; set; } = new DriveBlockMargin();
        /// <summary>
        /// 对齐方式
        /// </summary>
        public ElementAlign Align { get; set; } = ElementAlign.Center;

        /// <summary>
        /// 元素字符串
        /// </summary>
        public string Content
        {
            get { return this.content; }
        }
        /// <summary>
        /// 单元类型
        /// </summary>
        public virtual DriveCellType CellType
        {
            get
            {
                return DriveCellType.Image;
            }
        }
        /// <summary>
        /// Joins the executable's folder and content with a backslash, e.g. content logo.png is
        /// looked for beside the program; if no such file exists the result is null.
        /// </summary>
        protected virtual Image CreateImage()
        {
            var appBasePath = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + @"\";
            if (System.IO.File.Exists(appBasePath + content))
            {
                return Image.FromFile(appBasePath + content);
            }
            return null;
        }

        /// <summary>
        /// 图片
        /// </summary>
        public Image ImageData
        {
            // A null result is not kept, so CreateImage runs again on the next read.
            get
            {
                if (imageData == null)
                    imageData = this.CreateImage();
                return imageData;
            }
        }

        /// <summary>
        /// 是否满宽，贴边打印
        /// </summary>
        public bool IsFullWidth { get; set; }

        /// <summary>
        /// 图像大小，未设置时按最大180像素等比缩放图片
        /// </summary>
        public System.Drawing.Size ImageSize { get; set; }

        /// <summary>
        /// Same left, top, right, bottom index order as in BlockDriveCell; at least four entries
        /// are needed.
        /// </summary>
        private DriveBlockMargin CreateMargin(int[] margin)
        {
            return new DriveBlockMargin
            {
                Left = margin[0],
                Right = margin[2],
                Top = margin[1],
                Bottom = margin[3],
            };
        }
        /// <summary>
        /// Margin, Align and ImageSize change only when the list carries them, but IsFullWidth is
        /// always overwritten, so a list without that flag turns full width off.
        /// </summary>
        public void AssignAttributesFrom(TemplateAttributeList attrs)
        {
            if (attrs.Margin != null) this.Margin = this.CreateMargin(attrs.Margin);
            if (attrs.Align != 0) this.Align = attrs.Align;
            if (attrs.Size != System.Drawing.Size.Empty) this.ImageSize = attrs.Size;
            this.IsFullWidth = attrs.IsFullWidth;
        }
        /// <summary>
        /// Full-width mode stretches the image uniformly to the available width; otherwise a set
        /// ImageSize is used exactly, and without one the image keeps its own size unless its
        /// longer side is over 180.
        /// </summary>
        public System.Windows.Controls.Image GetImage()
        {
            var image = new System.Windows.Controls.Image();
            image.Source = ConvertBitmapToBitmapImage(this.ImageData);
            image.UseLayoutRounding = true;
            image.Margin = this.Margin.ToThickness();
            if (IsFullWidth)
            {
                image.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                image.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                image.Stretch = System.Windows.Media.Stretch.Uniform;
            }
            else
            {
                image.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                image.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                if (this.ImageSize != System.Drawing.Size.Empty)
                {
                    image.Width = this.ImageSize.Width;
                    image.Height = this.ImageSize.Height;
                }
                else
                {
                    //如果宽高没有设置，则按最大宽度缩放图片，保持图片宽高比
                    double w = image.Source.Width, h = image.Source.Height, th = 180, tw = 180;
                    // Images within 180 on both sides keep their size. A 360 by 120 image has
                    // ratio 3, so h becomes 120 times 180 over 360, which is 60, and w becomes
                    // 180; a 100 by 400 image takes the other branch, giving w 45 and h 180.
                    if (w > tw || h > th)
                    {
                        //等比缩放
                        if (w / h > 1)
                        {
                            //横向图
                            h = h * tw / w;
                            w = tw;
                        }
                        else
                        {
                            //纵向图
                            w = w * th / h;
                            h = th;
                        }
                    }
                    image.Width = w;
                    image.Height = h;
                }
            }
            return image;
        }

        /// <summary>
        /// 将Bitmap类型图片转换成BitmapImage
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapImage ConvertBitmapToBitmapImage(Image wbm)
        {
            // The image is written as PNG into memory and read back with CacheOption OnLoad, which
            // loads all pixels during EndInit so the stream can be disposed after the using block;
            // Freeze makes the result read-only and usable from other threads.
            System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                wbm.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                bitmapImage.BeginInit();
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                bitmapImage.StreamSource = ms;
                bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
            }
            return bitmapImage;
        }
    }
}
