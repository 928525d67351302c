/*
 * Partial view code-behind that does nothing beyond building its XAML-defined content when
 * constructed.
 */
namespace PosTouch.Views.ChildViews.DiscountRecommended
{
    /// <summary>
    /// DiscountRecommendedRight.xaml 的交互逻辑
    /// </summary>
    public partial class DiscountRecommendedRight
    {
        public DiscountRecommendedRight()
        {
            InitializeComponent();
        }
    }
}
