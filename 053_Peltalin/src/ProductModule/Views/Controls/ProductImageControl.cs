/*
 * An Image whose picture is set through ProductImageSource and applied by a ProductImageLoader,
 * not by assigning Source directly. When ProductImageSource changes, the callback passes a ready
 * ImageSource straight to the loader. A non-empty path string goes to the loader's path check,
 * which queues background loading. Any other value makes the loader show the default image for the
 * current ProductType. ProductType is read only at that moment and has no change callback of its
 * own, so changing it alone leaves the shown image as it is.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ProductModule.Views.Controls
{
    /// <summary>
    /// 产品图片控件，支持异步加载图片
    /// </summary>
    public class ProductImageControl : Image
    {
        public ProductImageControl()
        {
            // Each instance gets the shared ProductImageLoader.Default as a local value, which
            // takes precedence over any loader inherited through ProductImageLoaderProperty.
            ProductImageLoader = ProductImageLoader.Default;
        }

        /// <summary>
        /// 产品图片的加载器
        /// </summary>
        public static readonly DependencyProperty ProductImageLoaderProperty = DependencyProperty.Register("ProductImageLoader", typeof(ProductImageLoader), typeof(ProductImageControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 产品图片的加载器
        /// </summary>
        public ProductImageLoader ProductImageLoader
        {
            get { return (ProductImageLoader)GetValue(ProductImageLoaderProperty); }
            set { SetValue(ProductImageLoaderProperty, value); }
        }

        /// <summary>
        /// 产品图片源
        /// </summary>
        public static readonly DependencyProperty ProductImageSourceProperty = DependencyProperty.Register("ProductImageSource", typeof(object), typeof(ProductImageControl), new PropertyMetadata(ProductImage.GetDefaultImageSourceWithIndustryVersion(false), OnProductImageSourceChanged));

        /// <summary>
        /// 产品图片源
        /// </summary>
        public object ProductImageSource
        {
            get { return GetValue(ProductImageSourceProperty); }
            set { SetValue(ProductImageSourceProperty, value); }
        }

        public static readonly DependencyProperty ProductTypeProperty = DependencyProperty.Register("ProductType", typeof(ProductType), typeof(ProductImageControl), new PropertyMetadata(ProductType.None));

        /// <summary>
        /// 产品类型
        /// </summary>
        public ProductType ProductType
        {
            get { return (ProductType)GetValue(ProductTypeProperty); }
            set { SetValue(ProductTypeProperty, value); }
        }

        private static void OnProductImageSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var av = d as ProductImageControl;
            if (av != null)
            {
                // Without a loader the new value is ignored, and the image keeps whatever Source
                // it already had.
                if (av.ProductImageLoader == null)
                {
                    return;
                }
                var imgSource = e.NewValue as System.Windows.Media.ImageSource;
                if (imgSource != null)
                {
                    av.ProductImageLoader.RefreshProductImage(av, av.ProductType, imgSource);
                }
                else
                {
                    var path = e.NewValue as string;
                    if (!string.IsNullOrEmpty(path))
                    {
                        av.ProductImageLoader.CheckProductImagePath(av, av.ProductType, path);
                    }
                    else
                    {
                        // Null, an empty string or a value of any other type ends up here, so the
                        // loader shows the default image for ProductType.
                        av.ProductImageLoader.RefreshProductImage(av, av.ProductType, null);
                    }
                }
            }
        }
    }
}
