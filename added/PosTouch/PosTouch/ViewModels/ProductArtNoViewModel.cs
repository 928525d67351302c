using PeltaLin.Core;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// One cell (colour x size) of the article-number stock grid (StockSearchArtNoViewModel): the
    /// product of that colour and size, its stock and the quantity the cashier asks for (NeedQty).
    /// Choosing a cell calls SelectAction with the product's uid (the grid keeps one cell selected).
    /// </summary>
    public class ProductArtNoViewModel : Bindable
    {
        public delegate void MySelect(long uId);

        private bool isSelect;
        private decimal needQty;

        public long UId { get; set; }

        public string Barcode { get; set; }

        public string Name { get; set; }

        public decimal? Stock { get; set; }

        public decimal SellPrice { get; set; }

        public string Attr1 { get; set; }

        public string Attr2 { get; set; }

        public string Attr4 { get; set; }

        public string Attr6 { get; set; }

        /// <summary>
        /// Whether the cell can be chosen (a product of that colour and size exists and, when sales
        /// below zero stock are refused, has stock).
        /// </summary>
        public bool IsEnable { get; set; }

        public bool IsExist { get; set; }

        public MySelect SelectAction { get; set; }

        public bool IsSelect
        {
            get { return isSelect; }
            set { RaiseNotifyPropertyChanged(ref isSelect, value, "IsSelect"); }
        }

        public decimal NeedQty
        {
            get { return needQty; }
            set
            {
                RaiseNotifyPropertyChanged(ref needQty, value, "NeedQty");
                RaiseNotifyPropertyChanged("IsHaveNeedQty");
            }
        }

        public bool IsHaveNeedQty
        {
            get { return NeedQty > 0; }
        }

        public IViewCommand SelectCommand
        {
            get { return new ActionCommand(o => { if (IsEnable) SelectAction?.Invoke(UId); }); }
        }
    }
}
