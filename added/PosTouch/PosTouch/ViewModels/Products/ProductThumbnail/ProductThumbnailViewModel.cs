namespace PosTouch.ViewModels.Products.ProductThumbnail
{
    /// <summary>
    /// A product picture shown large (ProductThumbnailView): the path of its file.
    /// </summary>
    public class ProductThumbnailViewModel : BaseWPFViewModel<ProductThumbnailViewModel>
    {
        public ProductThumbnailViewModel(string thumbnailPath)
        {
            ThumbnailPath = thumbnailPath;
        }

        public string ThumbnailPath { get; private set; }
    }
}
