namespace PosTouch.ViewModels
{
    public partial class CategoryProductSelectorViewModel
    {
        private bool isShowDelayedProduction;
        private bool showRemark;

        /// <summary>The restaurant cart's selector offers delayed production (dishes held back for the kitchen).</summary>
        public bool IsShowDelayedProduction
        {
            get { return isShowDelayedProduction; }
            set { isShowDelayedProduction = value; RaiseNotifyPropertyChanged("IsShowDelayedProduction"); }
        }

        /// <summary>The restaurant cart's selector offers the order remark.</summary>
        public bool ShowRemark
        {
            get { return showRemark; }
            set { showRemark = value; RaiseNotifyPropertyChanged("ShowRemark"); }
        }
    }
}
