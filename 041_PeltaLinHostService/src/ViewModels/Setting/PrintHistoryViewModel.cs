/*
 * Backs the print history page. It holds the filter values (status, type and time range), a paged
 * list of row view models and a count of failed tasks on the loaded page. Init sets the default
 * filters, builds the status choices and makes LoadPrintData the pager's LoadPage callback.
 * LoadPrintData queries the history repository with the current filters and page and wraps each
 * task in a row that points back here. Search, page changes and ReLoad all go through the pager,
 * so they share that load path. Current lazily creates a shared instance, but the constructor is
 * public, so separate instances can also be made.
 */
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.UIKit.Controls;
using PosTouch.Printer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.HostService.ViewModels.Setting
{
    /// <summary>
    /// 打印历史--ViewModel
    /// </summary>
    public class PrintHistoryViewModel : Bindable
    {
        /// <summary>
        /// Set on the first read of Current and reused after that; there is no locking around the
        /// null check.
        /// </summary>
        private static PrintHistoryViewModel current;

        public PrintHistoryViewModel()
        {
            Init();
        }

        public static PrintHistoryViewModel Current
        {
            get
            {
                if (current == null)
                    current = new PrintHistoryViewModel();
                return current;
            }
        }

       

        #region 字段属性

        /// <summary>
        /// Status filter choices, keyed by the int value of PrintState with its description as the
        /// label.
        /// </summary>
        private Dictionary<int, string> printStatusDic;

        /// <summary>
        /// 打印状态状态
        /// </summary>
        public Dictionary<int, string> PrintStatusDic
        {
            get
            {
                return printStatusDic;
            }
            set
            {
                printStatusDic = value;
                RaiseNotifyPropertyChanged("PrintStatusDic");
            }
        }

        /// <summary>
        /// Set by LoadPrintData to the number of Fail tasks among the rows returned for the current
        /// page, not the total across all pages.
        /// </summary>
        private int messageCount;
        /// <summary>
        /// 打印消息的数量
        /// </summary>
        public int MessageCount
        {
            get
            {
                return messageCount;
            }
            set
            {
                messageCount = value;
                RaiseNotifyPropertyChanged("MessageCount");
            }
        }

        /// <summary>
        /// 页面
        /// </summary>
        public string ViewName { get; set; }
        #endregion

        #region 方法

        public void Init()
        {
            //初始化参数
            PrintType = 0;
            // Defaults show failed tasks from midnight three days back to 23:59:59 today; at 10:00
            // on day D, that is D-3 00:00:00 through D 23:59:59.
            PrintStatus = (int)PrintState.Fail;
            var now = DateTime.Now;
            var temp = DateTime.Now.AddDays(-3);
            BeginTime = temp.Date;
            EndTime = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);

            var descriptions = EnumExtensions.GetDescriptions<PrintState>().ToArray();
            PrintStatusDic = new Dictionary<int, string>();
            foreach (var ef in descriptions)
            {
                //待打印、打印中的任务不用添加
                if (ef.Key != PrintState.Printing && ef.Key != PrintState.UnStarted)
                {
                    PrintStatusDic.Add((int)ef.Key, ef.Value);
                }
            }
            //实例化数据分页
            PrintHistoryList = new ViewPager<PrintHistoryItemViewModel>();
            PrintHistoryList.PageSize = 9;
            PrintHistoryList.LoadPage = LoadPrintData;
            PrintHistoryList.CurrentPageNum = 1;
        }

        public IViewCommand RefrehCommand
        {
            get
            {
                return new ActionCommand(
                    obj =>
                    {
                        // The parameter is read as a page number through its string form; a value
                        // that does not parse, or the page already shown, leaves the pager
                        // untouched.
                        int p = 1;
                        if (int.TryParse(Convert.ToString(obj), out p))
                        {
                            if (PrintHistoryList.CurrentPageNum != p)
                                PrintHistoryList.CurrentPageNum = p;
                        }
                    });
            }
        }

        /// <summary>
        /// Errors are logged and not rethrown, so the dialog and ignore-all callers carry on.
        /// </summary>
        public void ReLoad()
        {
            try
            {
                PrintHistoryList.Refresh(false);
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("打印历史ReLoad失败".Localize(), ex);
            }
        }

        /// <summary>
        /// Filters by BeginTime, EndTime and PrintStatus together with the pager's page number and
        /// size; the repository's totalCount becomes the pager's DatasCount.
        /// </summary>
        public IEnumerable<PrintHistoryItemViewModel> LoadPrintData(ViewPager<PrintHistoryItemViewModel> pager)
        {
            DateTime bTime = BeginTime;
            DateTime eTime = EndTime;
            int pagesize = pager.PageSize;
            int currentPageNum = pager.CurrentPageNum;
            int totalCount = 0;
            var printRepository = ObjectsContainer.GetObject<IPrintHistoryRepository>(false);
            var tasks = printRepository.GetTasks(bTime, eTime, PrintStatus, currentPageNum, pagesize, out totalCount);
            // Null tasks give a count of 0.
            MessageCount = tasks?.Where(o => o.State == PrintState.Fail)?.Count() ?? 0;
            if (tasks != null && tasks.Count() > 0)
            {
                pager.DatasCount = totalCount;
                // Select is deferred, so row view models are created when the pager enumerates the
                // result, and each new enumeration creates new row objects.
                return tasks.Select(t => BuildPrintHistoryItemModel(t));
            }
            else
            {
                // A null or empty result sets DatasCount to 0 and returns an empty list, not null.
                pager.DatasCount = 0;
                return new List<PrintHistoryItemViewModel>();
            }
        }

        /// <summary>
        /// 构建PrintHistoryItemViewModel对象
        /// </summary>
        /// <param name="printTask">数据源对象</param>
        /// <returns>异常打印列表项信息对象</returns>
        private PrintHistoryItemViewModel BuildPrintHistoryItemModel(PrintTask printTask)
        {
            // Passing this lets each row call ReLoad after its dialog succeeds.
            return new PrintHistoryItemViewModel(printTask, this);
        }

        /// <summary>
        /// 打印记录列表数据
        /// </summary>
        private ViewPager<PrintHistoryItemViewModel> printHistoryList = new ViewPager<PrintHistoryItemViewModel>();
        public ViewPager<PrintHistoryItemViewModel> PrintHistoryList
        {
            get
            {
                return printHistoryList;
            }
            set
            {
                printHistoryList = value;
                RaiseNotifyPropertyChanged("PrintHistoryList");
            }
        }

        private int printStatus;
        /// <summary>
        /// 打印状态
        /// </summary>
        public int PrintStatus
        {
            get
            {
                return printStatus;
            }
            set
            {
                printStatus = value;
                RaiseNotifyPropertyChanged("PrintStatus");
            }
        }

        private int printType;
        /// <summary>
        /// 打印类型
        /// </summary>
        public int PrintType
        {
            get
            {
                return printType;
            }
            set
            {
                printType = value;
                RaiseNotifyPropertyChanged("PrintType");
            }
        }

        /// <summary>
        /// Init replaces this initial value with midnight three days back.
        /// </summary>
        private DateTime beginTime = DateTime.Now;
        /// <summary>
        /// 时间范围:开始时间
        /// </summary>
        public DateTime BeginTime
        {
            get
            {
                return beginTime;
            }
            set
            {
                beginTime = value;
                RaiseNotifyPropertyChanged("BeginTime");
            }
        }

        /// <summary>
        /// Init replaces this initial value with 23:59:59 today.
        /// </summary>
        private DateTime endTime = DateTime.Now;
        /// <summary>
        /// 时间范围：结束时间
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                return endTime;
            }
            set
            {
                endTime = value;
                RaiseNotifyPropertyChanged("EndTime");
            }
        }

        #endregion

        /// <summary>
        /// 查询Command
        /// </summary>
        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(
                     obj =>
                     {
                         // Search refreshes with true, while ReLoad refreshes with false.
                         PrintHistoryList.Refresh(true);
                     });
            }
        }

        /// <summary>
        /// 一键忽略Command
        /// </summary>
        public IViewCommand IgnoreAllCommand
        {
            get
            {
                return new ActionCommand(
                     obj =>
                     {
                         // Any answer other than Yes returns with nothing changed.
                         if (MessageBox.OKCancelShow(MainWindowViewModel.Current.Window, "确认忽略所有打印失败记录？".Localize(), "提示".Localize(), "确定".Localize(), "取消".Localize()) != MessageBoxResult.Yes) return;
                         var pageRepository = ObjectsContainer.GetObject<IPrintHistoryRepository>(false);
                         // The repository ignores all failed records in one call, and the list is
                         // reloaded whichever message is shown.
                         if (pageRepository.IgnoreAllFailedPrintHistory())
                             MessageBox.OKShow(MainWindowViewModel.Current.Window, "一键忽略成功！".Localize(), "提示".Localize(), "确认".Localize());
                         else
                             MessageBox.OKShow(MainWindowViewModel.Current.Window, "一键忽略失败！".Localize(), "提示".Localize(), "确认".Localize());
                         ReLoad();
                     });
            }
        }

    }
}
