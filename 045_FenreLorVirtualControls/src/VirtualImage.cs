/*
 * A virtual control that paints one image inside its display rectangle. The image, a fallback
 * default image and the layout are held as WPF dependency properties on the instance. OnDraw reads
 * them, using the default image when no image is set, and hands them to OnPaintImage. Measuring
 * keeps exactly the size the parent panel offers.
 */
using System;
using System.Drawing;
using DevAge.Drawing;
using System.Windows.Forms;
using System.Windows;

namespace FenreLor.VirtualControls
{
    [Serializable]
    public class VirtualImage:BaseVirtualControl
    {
        public VirtualImage()
        {
            this.TransparentBackgroud = true;
        }

        /// <summary>
        /// Setting this runs ImagePropertyChangedCallback. Its stored default is null, so until an
        /// image is set the Image getter returns DefualtImage.
        /// </summary>
        public static DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(Image), typeof(VirtualImage), new PropertyMetadata(null, ImagePropertyChangedCallback));

        public Image Image
        {
            get
            {
                var img = (Image)GetValue(ImageProperty);
                if(img != null)
                {
                    return img;
                }
                else
                {
                    img = DefualtImage;
                    return img;
                }
            }
            set
            {
                SetValue(ImageProperty, value);
            }
        }

        public bool AutoUpdate { get; set; }

        private static void ImagePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var img = d as VirtualImage;
            // AutoUpdate is false until set, so by default a new image is not painted until some
            // other repaint happens.
            if(img.AutoUpdate)
            {
                img.Invalidate(false);
            }
        }

        public static DependencyProperty DefualtImageProperty = DependencyProperty.Register("DefualtImage", typeof(Image), typeof(VirtualImage),new PropertyMetadata(null));

        public Image DefualtImage
        {
            get { return (Image)GetValue(DefualtImageProperty); }
            set { SetValue(DefualtImageProperty, value); }
        }

        public static DependencyProperty ImageLayoutProperty = DependencyProperty.Register("ImageLayout", typeof(ImageLayout), typeof(VirtualImage), new PropertyMetadata(ImageLayout.Center));

        public ImageLayout ImageLayout
        {
            get { return (ImageLayout)GetValue(ImageLayoutProperty); }
            set { SetValue(ImageLayoutProperty, value); }
        }

        public override void OnDraw(GraphicsCache graphics, RectangleF scrollDisplayArea, RectangleF panelArea)
        {
            base.OnDraw(graphics, scrollDisplayArea, panelArea);
            this.OnPaintImage(graphics, this.DisplayVirtualRectangle, this.Image, this.ImageLayout);
        }

        protected internal override void OnMeasure(System.Drawing.SizeF measureSizeInPanel,VirtualPanelLayoutMode panelLayoutMode)
        {
            // Keeps the offered size as is. In FlowHorizontal layout VirtualPanel offers the whole
            // panel width, so the image becomes as wide as the panel.
            this.ActualSize = measureSizeInPanel;
        }

    }
}
