namespace PeltaLin.ProductModule
{
    public partial class ProductNodeViewModel
    {
        private bool isSelect;

        /// <summary>
        /// The tile is the one picked (the table screens' dish search marks the dish it searches for).
        /// </summary>
        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                RaiseNotifyPropertyChanged("IsSelect");
            }
        }
    }
}
