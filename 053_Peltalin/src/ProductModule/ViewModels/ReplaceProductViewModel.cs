/*
 * Drives the replace-product dialog. It shows a list of similar products and a captured image, and
 * searches the product repository by keyword. Setting KeyWords or running SearchCommand fills
 * Products with up to ten ReplaceProductModel rows from the first result page. The same
 * ObservableCollection is reused, so the bound list updates in place.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PeltaLin.ProductModule.ViewModels
{
    public class ReplaceProductViewModel : Bindable
    {
        private string keyWords;
        private ObservableCollection<ReplaceProductModel> products = new ObservableCollection<ReplaceProductModel>();

        public ReplaceProductViewModel(IEnumerable<Product> similarProductList, System.Drawing.Image image)
        {
            // Copies the sequence into a new collection; a null sequence throws here.
            SimilarProductList = new ObservableCollection<Product>(similarProductList);

            if (image != null)
            {
                ProductImageSource = ConvertToImageSource(image);
            }
        }

        public ObservableCollection<Product> SimilarProductList { get; set; }

        /// <summary>
        /// 搜索框
        /// </summary>
        public string KeyWords
        {
            get { return keyWords; }
            set
            {
                keyWords = value;
                // Every set runs a repository search before the change notification, so each new
                // keyword value triggers its own search.
                GetProduct(keyWords);
                RaiseNotifyPropertyChanged("KeyWords");
            }
        }

        /// <summary>
        /// 搜索结果产品列表
        /// </summary>
        public ObservableCollection<ReplaceProductModel> Products
        {
            get { return products; }
            set
            {
                products = value;
                RaiseNotifyPropertyChanged("Products");
            }
        }

        public ImageSource ProductImageSource { get; set; }

        private void GetProduct(string keyword)
        {
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            var total = 0;
            // Asks for page 1 with 10 rows. The total count is not used, so results beyond the
            // first ten are never shown.
            var result = productRepository.GetProductsWithKeyword(keyword, 1, 10, out total);
            if (result != null && result.Count() > 0)
            {
                Products.Clear();
                foreach (var product in result)
                {
                    var productResult = new ReplaceProductModel
                    {
                        ProductImagePath = product.path,
                        ProductName = product.name,
                        ProductPrice = product.sellPrice,
                        Product = product,
                    };
                    Products.Add(productResult);
                }
            }
            else
            {
                // An empty or null result clears the list rather than leaving the previous
                // matches.
                Products.Clear();
            }
        }

        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    GetProduct(KeyWords);
                });
            }
        }

        public ImageSource ConvertToImageSource(System.Drawing.Image image)
        {
            // Copies the image into a new Bitmap and writes it as BMP into memory. The stream is
            // then rewound because Save leaves its position at the end.
            var bitmap = new System.Drawing.Bitmap(image);
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
            ms.Position = 0;
            var bitmapImg = new BitmapImage();
            bitmapImg.BeginInit();
            bitmapImg.StreamSource = ms;
            // OnLoad makes EndInit read the whole stream at once, which is why the stream can be
            // closed before returning.
            bitmapImg.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImg.EndInit();
            // Freezing makes the image read-only and usable from threads other than the one that
            // created it.
            bitmapImg.Freeze();
            ms.Close();
            return bitmapImg;
        }
    }
}
