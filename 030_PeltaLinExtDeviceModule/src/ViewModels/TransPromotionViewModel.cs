/*
 * Backs a dialog that lists the promotion rules available for scale transfer as checkable rows,
 * preselecting the uids passed in by the parent ScaleTransferViewModel. Loading is queued on the
 * dispatcher and runs inside a WaitingWorkerThread wait with a progress message. The loaded rows
 * replace PromotionList. Confirm gathers the checked uids and passes them to the parent as a
 * Promotion screen condition, and Close asks the parent to close the sub-view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using System.Collections.ObjectModel;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;

namespace PeltaLin.ExtDeviceModule.ViewModels
{
    public class TransPromotionViewModel : Bindable
    {
        /// <summary>
        /// obj is expected to be a List&lt;Int64&gt; of already-chosen uids. Any other type becomes
        /// null in the cast and then an empty list, so no row is preselected.
        /// </summary>
        public TransPromotionViewModel(ScaleTransferViewModel viewModel, object obj)
        {
            this.PageViewModel = viewModel;
            // The load is queued at Loaded priority, so it runs after the constructor returns,
            // once the dispatcher reaches that priority.
            PeltalinApplication.BeginInvoke(() =>
            {
                this.LoadPromotionList(obj as List<Int64>);
            },
            System.Windows.Threading.DispatcherPriority.Loaded);
        }

        private ScaleTransferViewModel PageViewModel { get; set; }

        private ObservableCollection<PromotionItemViewModel> promotionList;
        /// <summary>
        /// Each load replaces the whole collection, and the setter raises the change notification
        /// for the binding.
        /// </summary>
        public ObservableCollection<PromotionItemViewModel> PromotionList
        {
            get
            {
                return this.promotionList;
            }
            set
            {
                this.promotionList = value;
                this.RaiseNotifyPropertyChanged("PromotionList");
            }
        }

        /// <summary>
        /// One row per promotion rule. IsSelected raises notification so a bound checkbox and code
        /// changes stay in step.
        /// </summary>
        public class PromotionItemViewModel : Bindable
        {
            public Int64 Uid { get; set; }
            public String Name { get; set; }

            private bool isSelected;
            public bool IsSelected
            {
                get
                {
                    return isSelected;
                }
                set
                {
                    this.isSelected = value;
                    this.RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }


        /// <summary>
        /// Each read of the getter builds a new command instance.
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(new Action<object>((obj) =>
                {
                    this.PageViewModel?.CloseSubViewCommand();
                }));
            }
        }

        /// <summary>
        /// Collects the checked uids in list order without duplicates; for example, two checked
        /// rows sharing uid 7 yield [7]. A null list counts as empty. With nothing checked, an
        /// alert is shown and the parent is not called.
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(new Action<object>((obj) =>
                {
                    List<Int64> lstCondition = new List<Int64>();
                    foreach (PromotionItemViewModel item in this.promotionList ?? Enumerable.Empty<PromotionItemViewModel>())
                    {
                        if (item.IsSelected)
                        {
                            if (!lstCondition.Contains(item.Uid))
                            {
                                lstCondition.Add(item.Uid);
                            }
                        }
                    }
                    if (lstCondition?.Count > 0)
                    {
                        this.PageViewModel?.ScreenConfirmCommand(TransferSubType.Promotion, lstCondition);
                    }
                    else
                    {
                        // PageViewModel is dereferenced here without a null check, unlike the
                        // branch above.
                        this.PageViewModel.messageController?.Alert(LocalizeExtensions.Localize("未选择任何促销活动，请确认！"));
                    }
                }));
            }
        }

        /// <summary>
        /// A null selection list is treated as empty. The worker action returns true on success and
        /// false after recording the error text.
        /// </summary>
        private void LoadPromotionList(List<Int64> selectPromotionList = null)
        {
            string msg = null;
            if (selectPromotionList == null)
            {
                selectPromotionList = new List<long>();
            }
            if (!PosTouch.WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("系统正在加载促销活动，请稍候！"),
                threadAction:
                () =>
                {
                    try
                    {
                        var itemList = new ObservableCollection<PromotionItemViewModel>();

                        IPromotionRuleRepository promotionRuleRepository =
                            ObjectsContainer.GetObject<IPromotionRuleRepository>();

                        IEnumerable<PromotionRule> prList = promotionRuleRepository.GetPromotionRuleForScale();
                        foreach (PromotionRule item in prList)
                        {
                            itemList.Add(new PromotionItemViewModel()
                            {
                                Uid = item.UId,
                                Name = item.Name,
                                IsSelected = selectPromotionList.Contains(item.UId)
                            });
                        }

                        // The rows are assigned through the property so the view is notified of
                        // the new collection.
                        this.PromotionList = new ObservableCollection<PromotionItemViewModel>(itemList);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // msg is captured by the closure and read after LockForWPF returns.
                        msg = ex.Message;
                        LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("查询促销活动出错：") + ex.ToString());
                        return false;
                    }

                }))
            {
                // The alert appears only when LockForWPF returns false and the action recorded a
                // message.
                if (!string.IsNullOrEmpty(msg))
                {
                    this.PageViewModel.messageController?.Alert(LocalizeExtensions.Localize("查询失败：") + msg);
                }
            }
        }
    }
}
