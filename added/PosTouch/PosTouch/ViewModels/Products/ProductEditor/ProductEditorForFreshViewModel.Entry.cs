namespace PosTouch.ViewModels.Products.ProductEditor
{
    public partial class ProductEditorForFreshViewModel
    {
        private string pinYin;

        /// <summary>The product's pinyin code (the goods-in screen passes a scanned text that is neither a barcode nor Chinese).</summary>
        public string PinYin
        {
            get { return pinYin; }
            set { RaiseNotifyPropertyChanged(ref pinYin, value, "PinYin"); }
        }

        /// <summary>The editor was opened from the goods-in screen.</summary>
        public bool IsAddInventory { get; set; }
    }
}
