/*
 * Code-behind for the batch list control: it loads its XAML and forwards a select-all checkbox
 * click to the bound batch view model.
 */
using PeltaLin.LabelPriceTagModule;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Print.LabelPriceTag
{
    /// <summary>
    /// LabelPriceTagBatchView.xaml 的交互逻辑
    /// </summary>
    public partial class LabelPriceTagBatchView : UserControl
    {
        public LabelPriceTagBatchView()
        {
            InitializeComponent();

        }

        private void BatchViewCheck_AllCheckClick(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            // Clicks are ignored unless the sender is a CheckBox and the DataContext is the batch
            // model. A null (indeterminate) check state is passed on as unchecked.
            if (checkbox != null && DataContext != null && DataContext is LabelPriceTagBatchViewModel)
            {
                var model = DataContext as LabelPriceTagBatchViewModel;
                model.AllCheckCommand(checkbox.IsChecked ?? false);
            }
        }
    }
}
