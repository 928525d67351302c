/*
 * Drives the repayment dialog for one credit account holder and offers three ways to repay: the
 * full outstanding amount, chosen receipts, or chosen sub-accounts. The full-amount and receipt
 * paths ask for the amount through GetRefundAmount. The sub-account path opens a paged selection
 * window backed by this same view model and repays the summed debt of the ticked rows. Every path
 * ends in DoRepay, which builds a repayment ChargeOrder, raises a payment-request event and
 * returns whether payment succeeded. That result becomes the DialogResult of RepayCheckWindow,
 * which also owns every child dialog; the commands skip closing it when it is null.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.TicketChargeModule.Models;
using PeltaLin.TicketChargeModule.Views;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PeltaLin.TicketChargeModule.ViewModels
{
    /// <summary>
    /// 信用账户还款确认ViewModel
    /// </summary>
    public class RepayCheckViewModel : Bindable
    {
        /// <summary>
        /// Host window, set from outside; child dialogs are owned by it, DoRepay wraps it as the
        /// payment request owner, and it receives the final DialogResult.
        /// </summary>
        public WindowEx RepayCheckWindow;

        public RepayCheckViewModel(ChargePeopleInfoViewModel chargePeople)
        {
            this.Name = chargePeople.ChargePeopleName;
            // Formats the used amount with two decimals, e.g. 123.4 becomes "123.40", inside the
            // localized total label. Name and AmountInfo raise no change notification, so the view
            // only sees the values set here.
            this.AmountInfo = string.Format(LocalizeExtensions.Localize("挂账总额：{0}"), chargePeople.UsedAmount.ToString("f2"));
            // Read by every repay path for the order fields and by LoadPage for the SubjectUid to
            // query.
            this.currentChargePeople = chargePeople;
        }


        /// <summary>
        /// 当前选择的挂账人的信息
        /// </summary>
        ChargePeopleInfoViewModel currentChargePeople { get; set; }

        /// <summary>
        /// 挂账人名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 挂账金额
        /// </summary>
        public string AmountInfo { get; set; }

        /// <summary>
        /// 全部还款命令
        /// </summary>
        public IViewCommand RefundForTotalCommand
        {
            get
            {
                // The full UsedAmount is passed to the input dialog as the amount due. The amount
                // actually repaid is whatever that dialog's view model reports back.
                return new ActionCommand((obj) =>
                {
                    decimal repayAmount = 0;
                    // Cancelling the input dialog skips repayment and leaves this window open.
                    if (this.GetRefundAmount(this.currentChargePeople.UsedAmount, out repayAmount))
                    {
                        var result1 = DoRepay(repayAmount);
                        if (this.RepayCheckWindow != null)
                        {
                            // A failed DoRepay still closes the window, with DialogResult false,
                            // so the opener can tell the two outcomes apart.
                            this.RepayCheckWindow.DialogResult = result1;
                            this.RepayCheckWindow.Close();
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 指定小票还款命令
        /// </summary>
        public IViewCommand RefundForTicketsCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // The receipt picker works on the same account and exposes the chosen receipts
                    // and a RepayAmount, both read after it closes.
                    RepayTicketCheckViewModel repayTicketCheckViewModel = new RepayTicketCheckViewModel(this.currentChargePeople);
                    var refundTicketCheckWindow = new RepayTicketCheckWindow(repayTicketCheckViewModel);
                    refundTicketCheckWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    refundTicketCheckWindow.SizeToContent = SizeToContent.WidthAndHeight;
                    refundTicketCheckWindow.SetOwner(this.RepayCheckWindow);
                    var result = refundTicketCheckWindow.ShowDialog();
                    // Repayment goes ahead only when the picker was confirmed and at least one
                    // receipt was chosen; otherwise nothing happens and this window stays open.
                    if (result == true && repayTicketCheckViewModel.RefundTicketInfoList != null && repayTicketCheckViewModel.RefundTicketInfoList.Count > 0)
                    {
                        decimal repayAmount = 0;
                        if (this.GetRefundAmount(repayTicketCheckViewModel.RepayAmount, out repayAmount))
                        {
                            // The chosen receipts go with the order as its RefundTicketInfoList,
                            // and the amount comes from the input dialog, not directly from the
                            // picker.
                            var result1 = DoRepay(repayAmount, repayTicketCheckViewModel.RefundTicketInfoList);
                            if (this.RepayCheckWindow != null)
                            {
                                this.RepayCheckWindow.DialogResult = result1;
                                this.RepayCheckWindow.Close();
                            }
                        }
                    }

                });
            }
        }



        /// <summary>
        /// 选择子账户还款命令
        /// </summary>
        public IViewCommand RefundForSubSubjectCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {

                    // A fresh pager and an empty selection are built on every invocation, so ticks
                    // from an earlier opening of the selection window are dropped.
                    this.SubSubjectItemViewModels = new ViewPager<SubSubjectItemViewModel>();
                    this.SubSubjectItemViewModels.CurrentPageNum = 1;
                    this.SubSubjectItemViewModels.PageSize = 8;
                    this.SubSubjectItemViewModels.LoadPage = this.LoadPage;
                    // Whenever the pager replaces its Items, the running total and the select-all
                    // state are recomputed against the new page.
                    this.SubSubjectItemViewModels.PropertyChanged += (sender, e) =>
                    {
                        if (e.PropertyName == nameof(ViewPager<SubSubjectItemViewModel>.Items))
                        {
                            this.RefrehTotalRefundAmount(null);
                        }
                    };
                    this.SelectSubSubjectItemViewModels = new List<SubSubjectItemViewModel>();
                    // Goes through the property, so SelectAll(false) runs and the change is
                    // announced to the view.
                    this.IsSelectAll = false;

                    // The selection window receives this view model itself rather than a separate
                    // one, so its paging and ticks land in the fields of this class.
                    var selectSubSubjectWindow = new SelectSubSubjectWindow(this);
                    selectSubSubjectWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    selectSubSubjectWindow.SizeToContent = SizeToContent.WidthAndHeight;
                    selectSubSubjectWindow.SetOwner(this.RepayCheckWindow);
                    var result = selectSubSubjectWindow.ShowDialog();
                    if (result == true)
                    {
                        // No amount dialog on this path. The amount is the running DebtMoney total
                        // of the ticked sub-accounts, and their Uids are attached to the order.
                        var reuslt1 = DoRepay(this.totalRefundAmount, null, this.SelectSubSubjectItemViewModels?.Select((o) => { return o.Uid; }));
                        if (this.RepayCheckWindow != null)
                        {
                            this.RepayCheckWindow.DialogResult = reuslt1;
                            this.RepayCheckWindow.Close();
                        }
                    }

                });
            }
        }



        /// <summary>
        /// 加载数据方法
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private IEnumerable<SubSubjectItemViewModel> LoadPage(ViewPager<SubSubjectItemViewModel> arg)
        {
            List<SubSubjectItemViewModel> modelList = new List<SubSubjectItemViewModel>();

            var chargeOrderServices = PeltaLin.Core.InstanceFactory.Current.GetInstance<IChargeOrderServices>();
            QuerySubSubjectInfoBySubUidResponseModel ResponseModel = null;
            string msg = "";

            // The query runs inside a WaitingWorkerThread lock that shows a wait message. Rows and
            // DatasCount are filled only when the lambda returns true and a response object came
            // back; otherwise an empty page is returned and DatasCount keeps its previous value.
            if (WaitingWorkerThread.LockForWPF("查询子账户信息，请稍等。。。", () =>
            {
                // Page number and size come from the pager; with no current account the subject
                // sent is 0.
                QuerySubSubjectInfoBySubUidRequestModel request = new QuerySubSubjectInfoBySubUidRequestModel()
                {
                    curPage = arg.CurrentPageNum,
                    pageSize = arg.PageSize,
                    subjectUid = this.currentChargePeople?.SubjectUid ?? 0,
                };
                var result = chargeOrderServices.QuerySubSubjectInfoBySubUid(request, out ResponseModel, out msg);
                return result;
            }) && ResponseModel != null)
            {
                // Total record count across all pages, used by the pager for navigation.
                arg.DatasCount = ResponseModel.totalSize;
                if (ResponseModel.result != null && ResponseModel.result.Count > 0)
                {
                    foreach (var item in ResponseModel.result)
                    {
                        var model = new SubSubjectItemViewModel(item);
                        // Restores each tick from the cross-page selection by Uid. For example, a
                        // row ticked on page 1 shows as ticked again when the user returns from
                        // page 2.
                        model.IsSelect = this.SelectSubSubjectItemViewModels?.Any((o) => { return o.Uid == item.uid; }) ?? false;
                        // Each row gets RefrehTotalRefundAmount as its RefrehAction callback.
                        model.RefrehAction = this.RefrehTotalRefundAmount;

                        modelList.Add(model);
                    }
                }

            }
            return modelList;
        }

        /// <summary>
        /// 刷新命令
        /// </summary>
        public IViewCommand RefrehCommand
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
                        if (this.SubSubjectItemViewModels.CurrentPageNum != pageNumber)
                        {
                            this.SubSubjectItemViewModels.CurrentPageNum = pageNumber;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 子账户列表
        /// </summary>
        private ViewPager<SubSubjectItemViewModel> subSubjectItemViewModels;
        /// <summary>
        /// 子账户列表
        /// </summary>
        public ViewPager<SubSubjectItemViewModel> SubSubjectItemViewModels
        {
            get { return subSubjectItemViewModels; }
            set
            {
                subSubjectItemViewModels = value; RaiseNotifyPropertyChanged(nameof(SubSubjectItemViewModels));
            }
        }


        /// <summary>
        /// 已选择的子账户列表
        /// </summary>
        private List<SubSubjectItemViewModel> SelectSubSubjectItemViewModels;
        /// <summary>
        /// 还款总计
        /// </summary>
        private decimal totalRefundAmount;


        /// <summary>
        /// 刷新已勾选子账户
        /// </summary>
        /// <param name="subSubjectItemViewModel"></param>
        private void RefrehTotalRefundAmount(SubSubjectItemViewModel subSubjectItemViewModel)
        {
            // Ensures a list exists before it is searched, added to or summed.
            if (this.SelectSubSubjectItemViewModels == null)
            {
                this.SelectSubSubjectItemViewModels = new List<SubSubjectItemViewModel>();
            }

            // A ticked row is added once per Uid, so repeated calls for the same row do not
            // double-count it. An unticked row is removed by its Uid.
            if (subSubjectItemViewModel?.IsSelect ?? false)
            {
                if (!this.SelectSubSubjectItemViewModels.Any(o => o.Uid == subSubjectItemViewModel.Uid))
                {
                    this.SelectSubSubjectItemViewModels.Add(subSubjectItemViewModel);
                }
            }
            else
            {
                var index = this.SelectSubSubjectItemViewModels.FindIndex(o => o.Uid == (subSubjectItemViewModel?.Uid ?? 0));
                if (index >= 0)
                {
                    this.SelectSubSubjectItemViewModels.RemoveAt(index);
                }
            }


            // The total spans the selected sub-accounts on every page, e.g. DebtMoney 10.00 ticked
            // on page 1 and 25.50 on page 2 gives 35.50.
            this.TotalRefundAmount = this.SelectSubSubjectItemViewModels.Sum((o) => { return o.DebtMoney; });
            // The tri-state flag reflects only the current page: no row ticked gives false, some
            // ticked gives null, and all ticked gives true. For example, 2 of 3 rows ticked yields
            // null.
            if (this.SubSubjectItemViewModels?.Items?.Any((o) => { return o.IsSelect; }) != true)
            {
                // The backing field is written directly because the property setter would call
                // SelectAll and overwrite every row's tick.
                this.isSelectAll = false;
            }
            else
            {
                if (this.SubSubjectItemViewModels?.Items?.Any((o) => { return !o.IsSelect; }) == true)
                {
                    this.isSelectAll = null;
                }
                else
                {
                    this.isSelectAll = true;
                }

            }

            // Raised by hand since the field, not the property, was changed.
            RaiseNotifyPropertyChanged(nameof(IsSelectAll));
        }

        /// <summary>
        /// 全选事件
        /// </summary>
        /// <param name="isSelect"></param>
        private void SelectAll(bool isSelect)
        {
            // Only rows on the current page change, each through its IsSelect setter; rows on
            // other pages keep their state.
            if (this.SubSubjectItemViewModels?.Items?.Any() == true)
            {
                foreach (var subSubjectItemViewModel in this.SubSubjectItemViewModels?.Items)
                {
                    subSubjectItemViewModel.IsSelect = isSelect;
                }
            }
        }

        /// <summary>
        /// 还款总计
        /// </summary>
        public decimal TotalRefundAmount
        {
            get { return totalRefundAmount; }
            set { totalRefundAmount = value; RaiseNotifyPropertyChanged(nameof(TotalRefundAmount)); }
        }


        /// <summary>
        /// 是否全选。true:全选，false全不选，null部分选中
        /// </summary>
        private bool? isSelectAll = false;
        /// <summary>
        /// 是否全选
        /// </summary>
        public bool? IsSelectAll
        {
            get { return this.isSelectAll; }
            set
            {
                // Null deselects every row on the page, since only true selects.
                this.isSelectAll = value; SelectAll(isSelectAll == true); RaiseNotifyPropertyChanged(nameof(IsSelectAll));
            }
        }



        #region 还款金额输入窗口

        /// <summary>
        /// 获取还款金额
        /// </summary>
        public bool GetRefundAmount(decimal needRefundAmount, out decimal refundAmount)
        {
            // An out parameter must be assigned before any return.
            refundAmount = 0;
            // The amount due is handed to the input view model together with the account, and the
            // chosen amount is read back from its RepayAmount.
            RepayAmountInputViewModel refundAmountInputViewModel = new RepayAmountInputViewModel(this.currentChargePeople, needRefundAmount);
            var inputWindow = new RepayAmountInputWindow(refundAmountInputViewModel);
            inputWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            inputWindow.SizeToContent = SizeToContent.WidthAndHeight;
            inputWindow.SetOwner(this.RepayCheckWindow);
            var result = inputWindow.ShowDialog();
            // Read even after a cancel, but callers only use it when the method returns true.
            refundAmount = refundAmountInputViewModel.RepayAmount;
            // ShowDialog returns bool?, so a null result counts as not confirmed.
            return result == true;
        }

        #endregion



        #region 还款挂帐方法


        /// <summary>
        /// Builds and submits one repayment order and returns whether payment succeeded. The
        /// callers here pass at most one of refundTicketInfoList and subSubjectUids; the
        /// full-amount path passes neither.
        /// </summary>
        private bool DoRepay(decimal orderAmount, List<RefundTicketInfo> refundTicketInfoList = null, IEnumerable<long> subSubjectUids = null)
        {
            try
            {
                // The state is Accounting only for the duration of the payment and is reset to
                // Idle in finally, whether payment succeeds, fails or throws.
                PeltaLin.Domain.Objects.PosClientContext.ApplicationState = ApplicationState.Accounting;
                //产生结账单号
                long orderUid = UIdGenerator.CreateNew();

                // One generated id serves as OrderUid and, as text, as OrderSN, and OrderAmount
                // and OriginalAmount both take orderAmount. The account's used amount, balance,
                // person and type are copied from the current account.
                PeltaLin.TicketChargeModule.Models.ChargeOrderPaymentContext chargeOrderPaymentContext = new TicketChargeModule.Models.ChargeOrderPaymentContext(
                    new ChargeOrder
                    {
                        SubjectName = this.currentChargePeople.ChargePeopleName,
                        SubjectUid = this.currentChargePeople.SubjectUid,
                        UsedAmount = this.currentChargePeople.UsedAmount,
                        OrderUid = orderUid,
                        OrderSN = orderUid.ToString(),
                        OrderAmount = orderAmount,
                        OriginalAmount = orderAmount,
                        RefundTicketInfoList = refundTicketInfoList,

                        AccountBalance = this.currentChargePeople.AccountBalance,
                        SubSubjectUids = subSubjectUids,
                        SubjectPersonUid = this.currentChargePeople.ChargePersonUid,
                        ChargeOrderType = ChargeOrderType.RepayCharge,
                        Type = this.currentChargePeople.Type,
                    }
                    );
                PeltaLin.UIKit.Controls.BaseWindowOwner requestOwner = new PeltaLin.UIKit.Controls.BaseWindowOwner(this.RepayCheckWindow);
                StoreOrderRequestPaymentArgs args = new StoreOrderRequestPaymentArgs(chargeOrderPaymentContext, PaymentEntrance.CreditOrderRepayment, false);
                StoreOrderRequestPaymentEvent e = new StoreOrderRequestPaymentEvent();
                // The owner wrapper around RepayCheckWindow is attached to the args before the
                // event is raised.
                requestOwner.SetToOther(args);
                e.RaiseEvent(args);
                // Success is read from the args as soon as RaiseEvent returns, so the result
                // depends on the payment handlers having set IsSuccessed by then.
                if (args.IsSuccessed)
                {
                    // The success message is owned by the window that contains RepayCheckWindow.
                    PeltaLin.UIKit.Controls.MessageBox.Show(Window.GetWindow(this.RepayCheckWindow), LocalizeExtensions.Localize("还款成功！"), LocalizeExtensions.Localize("系统消息"),
                        PeltaLin.UIKit.Controls.MessageBoxButton.OK);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into a false result rather than propagated, so
                // the calling command still closes the window.
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("挂账还款异常"), ex);
                return false;
            }
            finally
            {
                PeltaLin.Domain.Objects.PosClientContext.ApplicationState = ApplicationState.Idle;
            }
        }

        #endregion





        /// <summary>
        /// 关闭窗口命令
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                // Closes without setting DialogResult.
                return new ActionCommand((obj) =>
                {
                    if (this.RepayCheckWindow != null)
                    {
                        this.RepayCheckWindow.Close();
                    }
                });
            }
        }
    }
}
