namespace PosTouch.ViewModels.Products.AIProduct
{
    public partial class AIScanBatchGroup
    {
        private bool isShowScanBatchList;

        /// <summary>
        /// Whether the group's lines are unfolded (ScanProductGroup's arrow and button toggle it).
        /// </summary>
        public bool IsShowScanBatchList
        {
            get { return isShowScanBatchList; }
            set
            {
                isShowScanBatchList = value;
                NotifyPropertyChanged(o => o.IsShowScanBatchList);
            }
        }
    }
}
