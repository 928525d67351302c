/*
 * Settings panel for the daily cashier summary's default start time. The constructor localizes the
 * labels, fills the combo box with two choices (the last daily-close time or midnight of the
 * current day), and locks it when PosClientContextWelvebex.Enabled is set. ViewBinding then makes
 * a DailyCashiserSummariesPageViewModel the DataContext.
 */
using PeltaLin; using PeltaLin.Domain.Objects; using PosTouch.ViewModels;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.DailyCashiserSummariesPage
{
    /// <summary>
    /// DailyCashiserSummariesSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class DailyCashiserSummariesSettingView : UserControl, IWPFView
    {
        /// <summary>
        /// Holds the last accepted view model; only ViewBinding assigns it.
        /// </summary>
        private DailyCashiserSummariesPageViewModel tempViewModel;
        public DailyCashiserSummariesSettingView()
        {
            InitializeComponent();
            tbTitle.Text = "设置".Localize();
            tbDailyCashiserSummariesBeginDateTimeType.Text = "日结默认起始时间".Localize();
            // Keys "0" and "1" pair with texts that, unlike the labels above, are not passed
            // through Localize.
            var types = new Dictionary<string, string>();
            types.Add("0".ToString(), "上次日结时间");
            types.Add("1".ToString(), "当日0点");
            cbDailyCashiserSummariesBeginDateTimeType.ItemsSource = types;

            // With PosClientContextWelvebex.Enabled the choice is locked, showing the value but
            // not letting staff change it.
            if (PosClientContextWelvebex.Enabled) {
                cbDailyCashiserSummariesBeginDateTimeType.IsEnabled = false;
            }
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// Null or any other type is ignored, leaving the earlier DataContext and tempViewModel
        /// unchanged.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            if (viewModel != null && viewModel is DailyCashiserSummariesPageViewModel)
            {
                tempViewModel = (viewModel as DailyCashiserSummariesPageViewModel);
                this.DataContext = tempViewModel;
            }
        }
    }
}
