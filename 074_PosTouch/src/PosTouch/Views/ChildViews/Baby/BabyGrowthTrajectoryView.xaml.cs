/*
 * WPF code-behind for a view bound to the same view model type as the detail view. A preview-input
 * handler limits what can be typed into its text boxes to numeric characters.
 */
using PosTouch.ViewModels.Baby;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.Baby
{
    /// <summary>
    /// BabyGrowthTrajectoryView.xaml 的交互逻辑
    /// </summary>
    public partial class BabyGrowthTrajectoryView : UserControl, IWPFView
    {
        public BabyGrowthTrajectoryView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator
        {
            get;
            set;
        }

        public void ViewBinding(object viewModel)
        {
            // The bound type is BabyDetailViewModel, and any other object leaves the DataContext
            // unchanged.
            if (viewModel is BabyDetailViewModel)
                this.DataContext = viewModel;
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            //允许输入数字、小数和减号-
            Regex reg = new Regex("[^0-9.-]+");
            // Handled becomes true, which discards the keystroke, when the typed text contains any
            // character other than a digit, a dot or a hyphen. So "7" and "-" pass and "a" is
            // blocked. The check looks at each typed chunk, not the box's whole content.
            e.Handled = reg.IsMatch(e.Text);
        }
    }
}
