namespace PosTouch.Views.ChildViews.Print.LabelPriceTag
{
    /// <summary>
    /// The label window's template dictionary (LabelPriceTagEvent.xaml, held in no part) is merged
    /// into LabelPriceTagView as an element, so it loads its markup when it is made.
    /// </summary>
    public partial class LabelPriceTagEvent
    {
        public LabelPriceTagEvent()
        {
            InitializeComponent();
        }
    }
}
