/*
 * Main page of the stock-taking module: it sets the three tile icons, maximizes the window and
 * binds a PageMainViewModel. When the page loads, it gives the controller its navigation service
 * and checks the view model's saved business cache. If an unfinished task is found, the user
 * either resumes it or confirms a restart, which records a report count and deletes the cache. The
 * tiles open whole-store stock-taking or a category view hosted in ChildContentControl, and
 * closing the window disposes the controller's data report.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Objects;
using System.Drawing;
using PeltaLin.Infrastructure;
using PeltaLin.Domain;
using PeltaLin.ApplicationServices;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.StockTakingModule.Views
{
    /// <summary>
    /// PageMain.xaml 的交互逻辑
    /// </summary>
    public partial class PageMain : WindowPage
    {
        public PageMain()
        {
            InitializeComponent();

            AllTakingImage.Source = GetImageSourceWithDefaultResources("Images.Print.SingleProduct.png");
            CateTakingImage.Source = GetImageSourceWithDefaultResources("Images.Print.iconFileBit.png");
            TemplateImage.Source = GetImageSourceWithDefaultResources("Images.Print.FlowBill.png");

            this.WindowState = System.Windows.WindowState.Maximized;
            this.DataContext = new PageMainViewModel();
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // The controller must receive the navigation service here, before any
            // ShowPageStoreView call below, so it can navigate.
            StockTakingController.Current.StockTakingService = this.NavigationWindowService;
            var viewModel = this.DataContext as PageMainViewModel;
            if (viewModel != null)
            {
                Dictionary<string, object> cacheModel = viewModel.CheckBusinessCache();
                //如果有已经保存过的盘点任务，询问是继续盘点还是重新盘点
                if (cacheModel != null && cacheModel.ContainsKey("TakingStartDateTime") && cacheModel.ContainsKey("TakingEndDateTime"))
                {
                    // The prompt appears only when the cache holds both timestamps, which are
                    // shown to the user as the task's start and last-save times.
                    DateTime takingStartDateTime = Convert.ToDateTime(cacheModel["TakingStartDateTime"]);
                    DateTime takingEndDateTime = Convert.ToDateTime(cacheModel["TakingEndDateTime"]);
                    // Choosing continue opens the store view with the resume flag true and leaves
                    // the method. Otherwise a confirmation follows: its OK result is the button
                    // labelled cancel, which loops back to the first question. Only the confirm
                    // button ends the loop.
                    do
                    {
                        if (MessageBox.OKCancelShow(Window.GetWindow(this), string.Format(LocalizeExtensions.Localize("该盘点任务开始于{0}，盘点数据最后保存时间为{1}。"), takingStartDateTime.ToString("yyyy.MM.dd HH:mm:ss"), takingEndDateTime.ToString("yyyy.MM.dd HH:mm:ss")), LocalizeExtensions.Localize("系统中有一项未完成的盘点任务！"), LocalizeExtensions.Localize("继续盘点"), LocalizeExtensions.Localize("重新盘点")) == MessageBoxResult.OK)
                        {
                            //直接打开盘点界面
                            StockTakingController.Current.ShowPageStoreView(null, true);
                            return;
                        }
                    }
                    while (MessageBox.OKCancelShow(Window.GetWindow(this), LocalizeExtensions.Localize("请确认是否重新盘点，重新盘点将重置盘点数据！"), LocalizeExtensions.Localize("提示"), LocalizeExtensions.Localize("取消"), LocalizeExtensions.Localize("确定")) == MessageBoxResult.OK);

                    // Reached only after a confirmed restart; deleting the cache afterwards stops
                    // the next load from offering to resume.
                    StockTakingController.Current.MultipleDataReport.AddReportCount(DataReportKey.StocktakingExportAll, 1);
                    //之前删除业务缓存,是以备从新盘点而做
                    viewModel.DeleteBusinessCache();
                }
            }
        }

        //全部盘点
        private void AllStore_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Passes false for the flag that OnLoaded sets to true when resuming a saved task.
            StockTakingController.Current.ShowPageStoreView(null, false);
        }

        private ImageSource GetImageSourceWithDefaultResources(string key)
        {
            // The resource is cast to Bitmap before conversion, so the key must name a bitmap
            // image.
            return CommonResourceManager.ConvertBitmapToBitmapImage((Bitmap)ResourceManager.GetImageWithDefaultResources(key));
        }

        protected override void OnWindowClosed()
        {
            // The controller's report is disposed before the base class finishes closing the
            // window.
            StockTakingController.Current.SetMultipleDataReportDispose();
            base.OnWindowClosed();
        }

        private void Mouse_BackToClose(object sender, MouseButtonEventArgs e)
        {
            this.CloseWindow();
        }

        //单品分类盘点
        private void CategoryStore_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var categoryUC = new CategoryView();
            // The callback hides the host and clears the local reference. The view stays assigned
            // as the host's Content until another child replaces it.
            categoryUC.CloseCallback = () =>
                {
                    ChildContentControl.Visibility = Visibility.Collapsed;
                    categoryUC = null;
                };
            ShowChildContentControl(categoryUC);
        }

        private void ShowChildContentControl(UserControl userControl)
        {
            // Each call replaces whatever child view was shown before.
            ChildContentControl.Content = userControl;
            ChildContentControl.Visibility = Visibility.Visible;
        }
    }
}
