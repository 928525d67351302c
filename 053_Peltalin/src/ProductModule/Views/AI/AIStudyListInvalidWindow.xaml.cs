/*
 * Full-screen dialog listing the items held by a new AIStudyListInvalidViewModel. Its delete
 * button asks for confirmation and then has the view model delete the whole group by its barcode.
 */
using PeltaLin.Core;
using PeltaLin.ProductModule.ViewModels.AI;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ProductModule.Views.AI
{
    /// <summary>
    /// AIStudyListInvalidWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AIStudyListInvalidWindow : WindowEx
    {
        private AIStudyListInvalidViewModel ViewModel;
        public AIStudyListInvalidWindow()
        {
            InitializeComponent();
            ViewModel = new AIStudyListInvalidViewModel();
            this.DataContext = ViewModel;
            // Placed at the primary screen's origin and sized to that screen's full width and
            // height, so it covers the primary monitor.
            this.Left = 0;
            this.Top = 0;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Only an OK result deletes anything; cancelling leaves the group in place.
            var result = InstanceFactory.Current.GetInstance<IMessageController>().OKCancel(LocalizeExtensions.Localize("是否确定删除？"));
            if (result == PeltaLin.UIKit.Controls.MessageBoxResult.OK)
            {
                if (sender is Button)
                {
                    Button button = (Button)sender;
                    // The button sits inside a bound row, so its inherited DataContext identifies
                    // the group to delete; any other context is ignored.
                    AIProductImageGroup aIProduct = button.DataContext as AIProductImageGroup;
                    if (aIProduct != null)
                    {
                        ViewModel.DeleteBarCodeGroup(aIProduct.Barcode);
                    }
                }
            }


        }
    }
}
