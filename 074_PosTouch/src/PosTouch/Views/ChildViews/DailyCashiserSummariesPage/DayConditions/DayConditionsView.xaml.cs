/*
 * A WPF form for the summary conditions: start date, end date and three optional figures (cash box
 * amount, cash in store, discarded cups). ViewBinding sets a DayConditionsViewModel as the
 * DataContext. The button's PreviewMouseDown handler validates the text boxes in order and shows a
 * message and focuses the first box that fails. It runs ConfirmCommand only when every check
 * passes.
 */
using PosTouch.ViewModels;
using PosTouch.ViewModels.DailyCashiserSummariesPage.DayConditions;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.DailyCashiserSummariesPage.DayConditions
{
    public partial class DayConditionsView : UserControl, IWPFView
    {
        /// <summary>
        /// This is set only by ViewBinding when it receives a DayConditionsViewModel.
        /// </summary>
        private DayConditionsViewModel tempViewModel;
        public DayConditionsView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
                return;

            if (viewModel is DayConditionsViewModel)
            {
                tempViewModel = viewModel as DayConditionsViewModel;
                this.DataContext = tempViewModel;
            }
        }

        /// <summary>
        /// The checks run in this order: start date, end date, cash box, cash in store, discarded
        /// cups, and the first failure stops the handler. For example, a start text of "abc" fails
        /// TryParse, shows the start message and focuses that box; the end date is never checked.
        /// The parsed values are not passed on; only their validity matters.
        /// </summary>
        private void Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DateTime outStartTime;
            // DateTime.TryParse uses the current culture's formats. The two dates are required, so
            // empty text fails.
            if (!DateTime.TryParse(txtStartDate.Text, out outStartTime))
            {
                AppMessageBox.Show("请输入正确的开始时间！", System.Windows.Forms.FormStartPosition.CenterScreen);
                txtStartDate.Focus();
                return;
            }

            DateTime outEndTime;
            if (!DateTime.TryParse(txtEndDate.Text, out outEndTime))
            {
                AppMessageBox.Show("请输入正确的结束时间！", System.Windows.Forms.FormStartPosition.CenterScreen);
                txtEndDate.Focus();
                return;
            }
            // number is a scratch variable reused by all three checks and overwritten each time.
            // An empty amount box is accepted without parsing.
            decimal number = new decimal();
            if (!string.IsNullOrEmpty(txtCashAmount.Text))
            {
                if (!decimal.TryParse(txtCashAmount.Text, out number))
                {
                    AppMessageBox.Show("请输入正确的钱箱金额！", System.Windows.Forms.FormStartPosition.CenterScreen);
                    txtCashAmount.Focus();
                    return;
                }
            }
            if (!string.IsNullOrEmpty(txtCashInStore.Text))
            {
                if (!decimal.TryParse(txtCashInStore.Text, out number))
                {
                    AppMessageBox.Show("请输入正确的门店现存金额！", System.Windows.Forms.FormStartPosition.CenterScreen);
                    txtCashInStore.Focus();
                    return;
                }
            }
            if (!string.IsNullOrEmpty(txtDiscardCupNumber.Text))
            {
                // The cup count is parsed as a decimal, so a fractional entry such as "2.5"
                // passes.
                if (!decimal.TryParse(txtDiscardCupNumber.Text, out number))
                {
                    AppMessageBox.Show("请输入正确的损杯数！", System.Windows.Forms.FormStartPosition.CenterScreen);
                    txtDiscardCupNumber.Focus();
                    return;
                }
            }

            // This runs only after every check has passed, and passes a null parameter to
            // ConfirmCommand.
            ViewCommandExecutor.RunCommand(tempViewModel.ConfirmCommand, null);
        }
    }
}
