/*
 * A full-screen page listing entries from a LearnInvalidViewModel that it creates itself, with a
 * delete button on each row that asks for confirmation first.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.AIModule.ViewModels;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.AIModule.Views.LearnViews
{
    /// <summary>
    /// Interaction logic for LearnInvalidListPage.xaml
    /// </summary>
    public partial class LearnInvalidListPage : WindowPage
    {
        LearnInvalidViewModel ViewModel { get; set; }

        public LearnInvalidListPage()
        {
            this.InitializeComponent();
            ViewModel = new LearnInvalidViewModel();
            this.DataContext = ViewModel;
            this.Width = SystemParameters.PrimaryScreenWidth;
            // Height is the primary screen height minus 10 units, so on a 1920x1080 screen the
            // page is 1920 by 1070.
            this.Height = SystemParameters.PrimaryScreenHeight - 10;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            var messageBoxResult
                = InstanceFactory.Current.GetInstance<IMessageController>().OKCancel("是否确定删除？".Localize(ModuleMain.ModuleName));
            // Only OK proceeds; Cancel leaves the data unchanged.
            if (messageBoxResult == PeltaLin.UIKit.Controls.MessageBoxResult.OK)
            {
                var Button_Click = sender as Button;
                // If the sender is not a Button, or the row's DataContext is not an
                // AIProductImageGroup, the click does nothing.
                if (Button_Click == null)
                {
                    return;
                }
                var product = Button_Click.DataContext as AIProductImageGroup;
                if (product != null)
                {
                    // Deletion is keyed by the group's Barcode rather than by the object itself.
                    ViewModel.DeleteBarCodeGroup(product.Barcode);
                }
            }
        }
    }
}
