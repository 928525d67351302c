/*
 * Lists one credit account holder's repayment records for a date range, one page at a time. The
 * constructor sets a default range of the last 30 days, then InitData creates the pager with
 * LoadPage as its loader. The IsLoad flag keeps the date setters from touching the pager before it
 * exists. LoadPage queries the charge order service for the current page and range, and BuildData
 * turns each returned record into a row view model. Changing either date or running SearchCommand
 * goes back to page 1.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;

namespace PeltaLin.TicketChargeModule.ViewModels
{
    /// <summary>
    /// 信用账户还款历史ViewModel
    /// </summary>
    public class RepayHistoryViewModel : Bindable
    {
        public RepayHistoryViewModel(long subjectUid)
        {
            this.subjectUid = subjectUid;
            // Both dates are set while IsLoad is still false, so their setters' Search calls do
            // nothing and the still-null HistoryItems is never touched.
            BeginTime = System.DateTime.Now.AddDays(-30);
            EndTime = System.DateTime.Now;
            InitData();
        }

        /// <summary>
        /// Host window, set from outside; passed to every built row and closed by CloseCommand,
        /// which skips it when it is null.
        /// </summary>
        public PeltaLin.UIKit.Controls.WindowEx RepayHistoryWindow;
        /// <summary>
        /// 挂账人UID
        /// </summary>
        private long subjectUid { get; set; }
        #region 属性和方法
        /// <summary>
        /// 把数据加载完毕标志
        /// </summary>
        private bool IsLoad { get; set; }
        /// <summary>
        /// 还款记录列表
        /// </summary>
        private ViewPager<RepayHistoryItemViewModel> historyItems;
        /// <summary>
        /// 开始时间
        /// </summary>
        private DateTime beginTime;
        /// <summary>
        /// 结束时间
        /// </summary>
        private DateTime endTime;
        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            try
            {
                // Cleared first so Search ignores the pager while it is being replaced.
                IsLoad = false;
                HistoryItems = new ViewPager<RepayHistoryItemViewModel>();
                HistoryItems.CurrentPageNum = 1;
                HistoryItems.PageSize = 8;
                HistoryItems.LoadPage = this.LoadPage;
                // Set only after the pager is fully configured. If construction throws, IsLoad
                // stays false and Search remains a no-op.
                IsLoad = true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("初始化还款历史数据异常"), ex);
            }
        }


        /// <summary>
        /// 加载数据方法
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        private IEnumerable<RepayHistoryItemViewModel> LoadPage(ViewPager<RepayHistoryItemViewModel> page)
        {
            List<RepayHistoryItemViewModel> modelList = new List<RepayHistoryItemViewModel>();
            try
            {
                // 先判断挂账人UID是否为0
                if (subjectUid == 0)
                {
                    LoggerFactory.GetLogger().WarnAsync("挂账人UID为0，无法查询还款历史");
                    return modelList; // 返回空列表
                }
                
                var chargeOrderServices = ObjectsContainer.GetObject<IChargeOrderServices>();
                QueryRefundRecordDetail responseData = new QueryRefundRecordDetail();
                string msg = "";

                // The query runs under a WaitingWorkerThread lock with a wait message. Rows and
                // DatasCount are updated only when the lambda returns true and responseData is
                // non-null; otherwise an empty list is returned.
                if (WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("查询还款单据，请稍等。。。"), () =>
                {
                    QueryRefundRecordRequestModel request = new QueryRefundRecordRequestModel()
                    {
                        startTime = this.BeginTime,
                        endTime = this.EndTime,
                        subjectUid = this.subjectUid,
                        pageSize = page.PageSize,
                        curPage = page.CurrentPageNum
                    };
                    
                    var result = chargeOrderServices.QueryRefundRecord(request, out responseData, out msg);
                    
                    // A failed query is logged only when the service supplied a message.
                    if (!result && !string.IsNullOrEmpty(msg))
                    {
                        LoggerFactory.GetLogger().ErrorAsync($"查询还款历史失败：{msg}");
                    }
                    
                    return result;
                }) && responseData != null)
                {
                    // Total record count across all pages, used by the pager for navigation.
                    page.DatasCount = responseData.totalSize;
                    modelList = BuildData(responseData);
                    LoggerFactory.GetLogger().InfoAsync($"查询还款历史成功，共{modelList.Count}条记录");
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and shown to the user in a message box. The list
                // returned is whatever was built before the failure.
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("加载还款历史数据异常"), ex);
                // 显示错误提示给用户
                PosTouch.AppMessageBox.Show(LocalizeExtensions.Localize("加载还款历史失败，请稍后重试！"), 
                    System.Windows.Forms.FormStartPosition.CenterScreen, null);
            }
            return modelList;
        }

        /// <summary>
        /// 通过服务端返回数据构建列表项
        /// </summary>
        /// <param name="responseData"></param>
        /// <returns></returns>
        public List<RepayHistoryItemViewModel> BuildData(QueryRefundRecordDetail responseData)
        {
            List<RepayHistoryItemViewModel> modelList = new List<RepayHistoryItemViewModel>();
            try
            {
                // A null response or a null result list yields an empty page instead of an
                // exception.
                if (responseData == null || responseData.result == null)
                {
                    LoggerFactory.GetLogger().WarnAsync("还款记录响应数据为空");
                    return modelList; // 返回空列表
                }
                
                foreach (var item in responseData.result)
                {
                    // Each row is given the host window and this view model.
                    modelList.Add(new RepayHistoryItemViewModel(item, this.RepayHistoryWindow, this));
                }
                
                LoggerFactory.GetLogger().InfoAsync($"构建还款历史数据，共{modelList.Count}条");
            }
            catch (Exception ex)
            {
                // An exception from one record stops the loop, and the rows built before it are
                // still returned.
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("构建还款历史数据异常"), ex);
            }
            return modelList;
        }

        /// <summary>
        /// 还款记录列表
        /// </summary>
        public ViewPager<RepayHistoryItemViewModel> HistoryItems
        {
            get { return historyItems; }
            set
            {
                historyItems = value; RaiseNotifyPropertyChanged(nameof(HistoryItems));
            }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime
        {
            get { return beginTime; }
            // Every change calls Search at once, so editing both dates goes back to page 1 twice.
            set { beginTime = value; RaiseNotifyPropertyChanged(nameof(BeginTime)); Search(); }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime
        {
            get { return endTime; }
            set { endTime = value; RaiseNotifyPropertyChanged(nameof(EndTime)); Search(); }
        }



        /// <summary>
        /// 搜索
        /// </summary>
        public void Search()
        {
            try
            {
                // Skipped until InitData has finished, since HistoryItems is null before then.
                if (IsLoad)
                {
                    // Searching means returning to page 1; LoadPage reads the current dates when
                    // it queries.
                    HistoryItems.CurrentPageNum = 1;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("搜索还款历史异常"), ex);
            }
        }

        #endregion

        #region 命令
        /// <summary>
        /// 查询命令
        /// </summary>
        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    Search();
                });
            }
        }

        /// <summary>
        /// 刷新命令
        /// </summary>
        public IViewCommand RefreshCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    var pageNumber = 1;

                    // The parameter is taken as a page number via its string form. Non-numeric
                    // values are ignored, and the current page is not reassigned.
                    if (int.TryParse(Convert.ToString(obj), out pageNumber))
                    {

                        if (this.HistoryItems.CurrentPageNum != pageNumber)
                        {
                            this.HistoryItems.CurrentPageNum = pageNumber;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 关闭窗口命令
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // Errors while closing are logged rather than allowed to escape the command.
                    try
                    {
                        if (this.RepayHistoryWindow != null)
                        {
                            this.RepayHistoryWindow.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("关闭还款历史窗口异常"), ex);
                    }
                });
            }
        }
        #endregion
    }


}
