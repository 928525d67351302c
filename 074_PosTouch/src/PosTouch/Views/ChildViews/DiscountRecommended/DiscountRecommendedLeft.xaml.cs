/*
 * Partial view code-behind whose only logic is building its XAML-defined content in the
 * constructor.
 */
namespace PosTouch.Views.ChildViews.DiscountRecommended
{
    /// <summary>
    /// DiscountRecommendedLeft.xaml 的交互逻辑
    /// </summary>
    public partial class DiscountRecommendedLeft
    {
        public DiscountRecommendedLeft()
        {
            InitializeComponent();
        }
    }
}
