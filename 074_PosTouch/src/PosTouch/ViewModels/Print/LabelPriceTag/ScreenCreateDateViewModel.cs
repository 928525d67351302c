/*
 * Lets the user pick a creation-date range, checks it, and passes it to the parent
 * LabelPriceTagViewModel. The range starts as today from 00:00:00 to 23:59:59. Confirm checks the
 * order, a 30-day limit and the product count from ProductManager, then writes the dates onto the
 * parent and runs its ScreenConfirmCommand. Close only runs the parent's CloseSubViewCommand.
 */
using System;
using PeltaLin.Domain;
using PeltaLin.Core;
using PosTouch.Views;

namespace PosTouch.ViewModels.Print.LabelPriceTag
{
    /// <summary>
    /// 生成贴牌 - 创建日期选择 - ViewModel
    /// </summary>
    public class ScreenCreateDateViewModel : BaseWinFormViewModel<ScreenCreateDateViewModel>
    {
        public ScreenCreateDateViewModel(LabelPriceTagViewModel viewModel)
        {
            this.PageViewModel = viewModel;
            this.startCreateDate = DateTime.Now.Date;
            // Midnight tomorrow minus one second: if today is the 10th, this gives the 10th at
            // 23:59:59, so the whole current day is covered.
            this.endCreateDate = DateTime.Now.AddDays(1).Date.AddSeconds(-1);
        }

        #region 属性

        /// <summary>
        /// 上级页面 - ViewModel
        /// </summary>
        private LabelPriceTagViewModel PageViewModel { get; set; }

        private DateTime startCreateDate;
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartCreateDate
        {
            get
            {
                return this.startCreateDate;
            }
            set
            {
                this.startCreateDate = value;
                // Raises change notification so bound controls show the new value.
                NotifyPropertyChanged(o => o.StartCreateDate);
            }
        }

        private DateTime endCreateDate;
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndCreateDate
        {
            get
            {
                return this.endCreateDate;
            }
            set
            {
                this.endCreateDate = value;
                NotifyPropertyChanged(o => o.EndCreateDate);
            }
        }

        #endregion

        #region 命令

        /// <summary>
        /// 关闭当前窗体
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                // Each read of the property builds a new command instance.
                return new ActionCommand(obj =>
                {
                    ViewCommandExecutor.RunCommand(PageViewModel.CloseSubViewCommand, null);
                });
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Only the date parts are compared, so an end time earlier than the start time
                    // on the same day still passes.
                    if (DateTime.Compare(this.endCreateDate.Date, this.startCreateDate.Date) < 0)
                    {
                        AppMessageBox.Show("所选结束日期不能早于开始日期，请确认！");
                        return;
                    }

                    // Up to 30 days inclusive is allowed: a start on the 1st accepts an end on the
                    // 31st and rejects the 32nd.
                    if (DateTime.Compare(this.endCreateDate.Date, this.startCreateDate.Date.AddDays(30)) > 0)
                    {
                        AppMessageBox.Show("所选日期区间应小于等于30天，请确认！");
                        return;
                    }

                    // The count uses the full date-time values, not just the dates.
                    int maxCount = ProductManager.GetProductCountByCreateDatetime(this.startCreateDate, this.endCreateDate);
                    if (maxCount > 2000)
                    {
                        AppMessageBox.Show("当前获取的商品数过多，已超过2000，请缩小时间范围再搜索！");
                        return;
                    }
                    // A count of zero or less stops here, after the over-2000 check.
                    if (maxCount <= 0)
                    {
                        AppMessageBox.Show("查无数据！");
                        return;
                    }

                    // Both dates are set on the parent before its confirm command runs, so that
                    // command runs with this range already assigned.
                    PageViewModel.PageStartDate = this.startCreateDate;
                    PageViewModel.PageEndDate = this.endCreateDate;
                    ViewCommandExecutor.RunCommand(PageViewModel.ScreenConfirmCommand, null);
                });
            }
        }

        #endregion

    }
}
