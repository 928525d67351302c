/*
 * Code-behind for the page that edits editor bar order and visibility. On Loaded it creates and
 * fills a fresh ShoppingcartEditorBarSortViewModel, then binds it. Confirm shows a loading overlay
 * and saves on a background task; the window closes only when the save succeeds. Cancel closes the
 * window without saving.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using PeltaLin.UIKit.Controls;
using PeltaLin.ShoppingcartModule.Editors.EditorBar.ViewModels;
using PeltaLin.Core;
using System.Threading.Tasks;
using PeltaLin.UIKit;
namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Views
{
    /// <summary>
    /// ShoppingcartEditorBarSortPage.xaml 的交互逻辑
    /// </summary>
    public partial class ShoppingcartEditorBarSortPage : WindowPage
    {
        private ShoppingcartEditorBarSortViewModel viewModel;

        public ShoppingcartEditorBarSortPage()
        {
            InitializeComponent();

            Loaded += ShoppingcartEditorBarSortPage_Loaded;
        }

        void ShoppingcartEditorBarSortPage_Loaded(object sender, RoutedEventArgs e)
        {
            // A new view model on each load means reopening the page reflects the stored configs
            // and drops unsaved edits; data is loaded before binding so the list appears filled.
            viewModel = new ShoppingcartEditorBarSortViewModel();
            viewModel.LoadDatas();
            this.DataContext = viewModel;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            //保存
            var id = this.LoadingView.Show("正在保存数据...");
            // Saving runs off the UI thread; later window and overlay changes go back through
            // Dispatcher.BeginInvoke.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    string msg;
                    if (viewModel.SaveChanged(out msg))
                    {
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.CloseWindow();
                        }));
                    }
                    else
                    {
                        // On failure the alert is raised from the worker thread and the window
                        // stays open for another attempt.
                        InstanceFactory.Current.GetInstance<IMessageController>().Alert(msg);
                    }
                }
                finally
                {
                    // The finally block closes the overlay whether the save succeeded, failed or
                    // threw.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.LoadingView.Close(id);
                    }));
                }
            });
        }        
    }
}
