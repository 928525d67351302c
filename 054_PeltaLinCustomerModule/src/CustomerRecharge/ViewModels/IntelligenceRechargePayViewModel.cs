/*
 * Backs an intelligent-recharge payment screen: on top of the inherited card-recharge payment
 * logic it carries a nullable gift point and decides what the customer still owes. checkRecharge
 * builds the request model from the current customer, cashier, charge rule and sale guiders.
 * recharge turns that request into a Recharge record and saves it with state 0. While a waiting
 * lock is shown, it then applies the balance and marks the record state 1. Afterwards it resyncs
 * the customer and uploads abnormal-recharge info. Close computes IsCashier and PayAmount, shows a
 * message page bound to this view model and closes the hosting dialog.
 */
using System;
using System.Linq;
using System.Windows;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PosTouch;
using PeltaLin.Domain.Services;
using PeltaLin.Core;
using PeltaLin.CustomerModule.CustomerRecharge.Views.IntelligenceRecharge;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.CustomerModule.CustomerRecharge.ViewModels
{
    class IntelligenceRechargePayViewModel : CardRechargePayViewModel
    {
        public IntelligenceRechargePayViewModel(CardRechargeItemViewModel item) : base(item)
        {
            // A null gift amount becomes 0, while the gift point is copied as is and may stay
            // null.
            this.GiftAmount = item.GiftAmount ?? 0;
            this.GiftPoint = item.GiftPoint;
        }

        #region Properties
        /// <summary>
        /// 充值赠送积分
        /// </summary>
        private decimal? giftPoint = null;
        /// <summary>
        /// Null means no gift points: recharge stores it as 0 and checkRecharge copies only
        /// positive values.
        /// </summary>
        public decimal? GiftPoint
        {
            get
            {
                return this.giftPoint;
            }
            set
            {
                this.giftPoint = value;

                this.RaiseNotifyPropertyChanged("GiftPoint");
            }
        }

        #endregion
        #region Methods
        internal override bool recharge(RechargeOnlineRequestModel rechargeOnlineRequestModel, bool ThirdPay,
			PeltaLin.Domain.Objects.TransferCardBalanceToCustomerRequestModel prepaidCardModel = null, RechargeToShoppingCardRequestModel rechargeToShoppingCardRequestModel = null)
        {
            // The gift values come from this view model, not from the request; state 0 marks a
            // record that is saved but not yet applied to the customer.
            PeltaLin.Domain.Objects.Recharge recharge = new PeltaLin.Domain.Objects.Recharge
            {
                CashierUId = rechargeOnlineRequestModel.cashierUid,
                Createtime = rechargeOnlineRequestModel.datetime,
                CustomerUId = rechargeOnlineRequestModel.customerUid,
                Id = rechargeOnlineRequestModel.uid,
                Money = rechargeOnlineRequestModel.rechargeMoney,
                PayMethod = rechargeOnlineRequestModel.payMethod,
                PayMethodCode = rechargeOnlineRequestModel.payMethodCode,
                ChargeRuleUid = rechargeOnlineRequestModel.chargeRuleUid ?? 0,
                GuiderUid = rechargeOnlineRequestModel.guiderUid,
                saleGuiderList = rechargeOnlineRequestModel.saleGuiderList,
                RechargeType = rechargeOnlineRequestModel.rechargeType,
				remark = rechargeOnlineRequestModel.remark,
	            state = 0,
				GiftPoint = this.giftPoint ?? 0,
                GiftMoney = this.GiftAmount,
            };
            // Captured by the locked delegate so failure text set inside it can be shown
            // afterwards.
            var msg = "";
            
            ICustomerServices customerSvc = InstanceFactory.Current.GetInstance<ICustomerServices>();
            // The delegate's bool result decides which branch below runs.
            if (WaitingWorkerThread.Lock(LocalizeExtensions.Localize("会员充值"), LocalizeExtensions.Localize("系统正在进行会员充值，请稍后..."), delegate { 
                bool success = true;
                PeltaLin.Domain.Repositories.IRechargeRepository rechargeRepo = InstanceFactory.Current.GetInstance<IRechargeRepository>();
                // If the first save fails, no balance change is attempted and the retry message is
                // returned.
                if (!rechargeRepo.AddRecharge(recharge))
                {
                    msg = LocalizeExtensions.Localize("充值异常，请重试！");
                    success = false;
                    return success;
                }

                try
				{
					// For third-party payments success stays true, so the record goes straight to
					// state 1 without calling CustomerManagerEx.Recharge.
					if (!ThirdPay)
						success = CustomerManagerEx.Recharge(SecurityContext.Account, recharge, out msg, recharge.remark, "");
                    
                    if (success)
                    {
                        // State 1 is set only after the balance step succeeded; the result of
                        // ModifyRecharge is not checked.
                        recharge.state = 1;
                        rechargeRepo.ModifyRecharge(recharge);
                        this.rechargeSuccessResult(rechargeOnlineRequestModel);
                    }

                }
                catch (Exception ex)
                {
                    // The exception text is logged and the result becomes false; a record already
                    // saved stays at state 0.
                    LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                    success = false;
                }
                return success; }))
            {
                // The out parameter replaces any message set during the recharge, so only the
                // sync's message can be shown below. A null customer passes a null number.
                RechargeViewController.Current.Customer = customerSvc.SyncCustomerInfo(RechargeViewController.Current.Customer?.Number, out msg);
                
                // Runs after every successful recharge, with the amount from the request.
                UpLoadAbnormalRechargeInfo(rechargeOnlineRequestModel.rechargeMoney);
                if (!string.IsNullOrEmpty(msg))
                    RechargeViewController.Current.MessageShow(msg);
                return true;
            }
            else
            {
                RechargeViewController.Current.MessageShow(msg);
                return false;
            }
        }


        /// <summary>
        /// Each call gets a fresh uid and the current time. Without a current customer, customerUid
        /// is 0; the channel code is fixed at 1.
        /// </summary>
        internal override RechargeOnlineRequestModel checkRecharge(decimal rechargeMoney, int payMethodCode, string payMethod)
        {
            RechargeOnlineRequestModel requestModel = new RechargeOnlineRequestModel(SecurityContext.Account)
            {
                uid = UIdGenerator.CreateNew(),
                cashierUid = Cashier.Current.UId,
                code = "",
                customerUid = RechargeViewController.Current.Customer?.UId ?? 0,
                giftMoney = this.GiftAmount,
                payMethodCode = payMethodCode,
                payMethod = payMethod,
                rechargeMoney = rechargeMoney,
                datetime = DateTime.Now,
                chargeRuleUid = this.CardRechargeItemViewModel?.ChargeRule?.Uid,
                remark = Remark,
                rechargeChannelCode = 1,
                saleGuiderList = this.SelectSaleGuiders?.ToList(),
            };
            // A lifted comparison: null or a value of 0 or less leaves the request's giftPoint at
            // its default.
            if (giftPoint > 0)
                requestModel.giftPoint = giftPoint.Value;
            return requestModel;
        }
        internal override void Close()
        {
            // Requires a current customer, since Money is read without a null check. Example:
            // balance 80, order 100 gives IsCashier false.
            this.IsCashier = (RechargeViewController.Current.Customer.Money >= RechargeViewController.Current.OrderAmount);
            // 计算客户需要支付金额
            if (!this.IsCashier)
            {
                // With balance 80 and order 100 this is 20; when the balance covers the order,
                // PayAmount keeps its earlier value.
                this.PayAmount = RechargeViewController.Current.OrderAmount - RechargeViewController.Current.Customer.Money;
            }
            var page = new IntelligenceMessageShowPage();
            page.DataContext = this;
            // The page's bindings read IsCashier and PayAmount from this view model.
            NavigationWindowService?.ShowChildWindow(page);
            // 外部会有ShowDialog进入，关闭窗体
            if (NavigationWindowService?.CurrentWindow != null)
            {
                // The caller opened the window with ShowDialog, so setting DialogResult first lets
                // it see true.
                NavigationWindowService.CurrentWindow.DialogResult = true;
                NavigationWindowService.CurrentWindow.Close();
            }
        }
        #endregion

        #region [Properties]

        /// <summary>
        /// 充值需要支付的金额:充值金额-客户余额
        /// </summary>
        private decimal? payAmount = null;
        /// <summary>
        /// Null until Close computes a shortfall.
        /// </summary>
        public decimal? PayAmount
        {
            get
            {
                return this.payAmount;
            }
            set
            {
                this.payAmount = value;

                this.RaiseNotifyPropertyChanged("PayAmount");
            }
        }

        private bool isCashier = false;
        /// <summary>
        /// True when the customer's balance is at least the order amount.
        /// </summary>
        public bool IsCashier
        {
            get
            {
                return this.isCashier;
            }
            set
            {
                this.isCashier = value;

                this.RaiseNotifyPropertyChanged("IsCashier");
            }
        }

        #endregion

    }

}
