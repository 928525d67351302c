/*
 * Lets the cashier type third-party coupon codes one at a time, write each one off through the
 * coupon payment object, and collect the successful responses in UsedCoupons. The search button
 * and keyboard confirm run doSearch behind a static flag shared by every instance, so a press made
 * while a search is running is dropped. doSearch checks the 20-coupon cap, empty input and
 * duplicates before calling WriteOffCouponFromHttpRequest under a waiting lock screen. Confirm and
 * cancel set the page dialog result and navigate back; DoPay hands the collected list to the
 * payment object, and removal is refused with a message.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Core;
using PosTouch.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using PeltaLin.Domain.Services.Implementations;
using System.Windows.Forms;
using PeltaLin.PaymentModule;
using PeltaLin.PaymentModule.Implementations;


namespace PosTouch.ViewModels.Payments.PaymentViewModels
{
    public class FenmeRixCouponRechargeViewModel : BaseWinFormViewModel<FenmeRixCouponRechargeViewModel>
    {
        /// <summary>
        /// The view binds to this list and each successful search appends one response to it; DoPay
        /// passes the backing collection to the payment object.
        /// </summary>
        public ObservableCollection<FenmeRixCouponWriteOffResponseModel> UsedCoupons
        {
            get { return usedCoupons; }
            set
            {
                usedCoupons = value;
                this.NotifyPropertyChanged(o => o.UsedCoupons);
            }
        }

        private ObservableCollection<FenmeRixCouponWriteOffResponseModel> usedCoupons = new ObservableCollection<FenmeRixCouponWriteOffResponseModel>();
        public FenmeRixCouponWriteOffResponseModel failCoupon = null;
        /// <summary>
        /// The payment object given here carries out both the per-coupon write-off and the final
        /// DoPay.
        /// </summary>
        public FenmeRixCouponRechargeViewModel(FenmeRixCouponPayment fenmeRixCouponPayment)
        {
            this.hllCouponPayment = fenmeRixCouponPayment;
        }
        PeltaLin.PaymentModule.Implementations.FenmeRixCouponPayment hllCouponPayment = null;


        string keyword = null;
        public string Keyword
        {
            get { return keyword; }
            set
            {
                keyword = value;
                this.NotifyPropertyChanged(o => o.Keyword);
            }
        }


        /// <summary>
        /// Both syncState and searching are static, so a search started on one instance blocks
        /// searches on every other instance until it finishes.
        /// </summary>
        private static Object syncState = new Object();
        private static bool searching;
        /// <summary>
        /// Each read returns a new ActionCommand. The lock covers only the test-and-set of
        /// searching, so of two near-simultaneous presses exactly one goes through and the other
        /// returns at once.
        /// </summary>
        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(
                   obj =>
                   {
                       lock (syncState)
                       {
                           if (searching) return;
                           searching = true;
                       }
                       try
                       {
                           doSearch();
                       }
                       finally
                       {
                           // Cleared outside the lock, also when the search throws.
                           searching = false;
                       }
                   });
            }
        }


        /// <summary>
        /// Keyboard confirm returns the search command and so shares its in-progress guard.
        /// </summary>
        public IViewCommand KeyboardConfirmCommand
        {
            get
            {
              return SearchCommand;
            }
        }


        /// <summary>
        /// Sets the result to Cancel before navigating back; nothing here clears UsedCoupons, so
        /// coupons already written off stay in the list.
        /// </summary>
        public IViewCommand KeyboardCancelCommand
        {
            get
            {
                return new ActionCommand(
                   obj =>
                   {
                       this.CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.Cancel;
                       ViewLocator.Back();
                   });
            }
        }


        /// <summary>
        /// Always shows a refusal message, because a coupon cannot be deleted once it has been
        /// written off.
        /// </summary>
        public IViewCommand RemovePaymentCommand
        {
            get 
            {
                return new ActionCommand(
                    obj =>
                    {
                        AppMessageBox.Show(LocalizeExtensions.Localize("好利来三方优惠券一经核销，不允许删除"), System.Windows.Forms.FormStartPosition.CenterScreen);
                    });
            }
        }

        /// <summary>
        /// Passes the whole collected list to the payment object's DoPay and returns true whenever
        /// that call returns without throwing.
        /// </summary>
        protected internal bool DoPay()
        {
            bool b = true;
            hllCouponPayment.DoPay(usedCoupons);
          
            return b;
        }


        /// <summary>
        /// An OK result tells the calling page to go on with the coupons collected so far.
        /// </summary>
        public IViewCommand ConfirmPayAmountCommand
        {
            get
            {
                return new ActionCommand(
                    obj =>
                    {
                        this.CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.OK;
                        ViewLocator.Back();
                    });
            }
        }



        /// <summary>
        /// The checks run in order: the cap, then empty input, then a duplicate code. Each shows a
        /// message and stops. For example, with 20 coupons already held, even a new code is
        /// rejected before the input is looked at.
        /// </summary>
        private void doSearch()
        {
            if (usedCoupons.Count >= 20)
            {
                AppMessageBox.Show(LocalizeExtensions.Localize("该次最多核销20张券！"), System.Windows.Forms.FormStartPosition.CenterScreen);
            }
            else if (string.IsNullOrEmpty(this.Keyword))
            {
                AppMessageBox.Show(LocalizeExtensions.Localize("请先输入三方优惠券号！"), System.Windows.Forms.FormStartPosition.CenterScreen);
            }
            else
            {
                if (usedCoupons.Count() > 0)
                {
                    var couponNo = this.Keyword;
                    // The code is compared with couponCode exactly, so a code that differs only in
                    // case or whitespace is not caught as a duplicate.
                    if (usedCoupons.Any(o => o.couponCode == couponNo))
                    {
                        AppMessageBox.Show(LocalizeExtensions.Localize("该优惠券已在列表中！"), System.Windows.Forms.FormStartPosition.CenterScreen);

                        return;
                    }
                  
                   }
              

                //// 加载中锁屏
                string msg = string.Empty;
                FenmeRixCouponWriteOffResponseModel result = null;
                // Lock shows a waiting screen while the delegate runs, and the delegate's bool
                // picks the branch below. It returns true only when msg stays empty and any
                // returned response has respCode "0000"; for any other code, respMsg is copied
                // into msg for display.
                if (WaitingWorkerThread.Lock(LocalizeExtensions.Localize("核销三方优惠券"), LocalizeExtensions.Localize("系统正在核销三方优惠券，请稍后..."), delegate()
                    {
                        // The typed keyword is sent with an empty string and 1 as the next two
                        // arguments; failure text comes back through msg.
                        result = hllCouponPayment.WriteOffCouponFromHttpRequest(this.keyword, "", 1, out msg);
                        if (result != null)
                        {
                            if (result.respCode != "0000")
                            {
                                msg = result.respMsg;
                                return false;
                            }
                        }
                        if (string.IsNullOrEmpty(msg))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }))
                {
                   
                    // Clearing Keyword after the add readies the field for the next code.
                    this.UsedCoupons.Add(result);
                    this.Keyword = string.Empty;

                   
                }
                else
                {
                    // Failure shows msg and also clears the input, so the code has to be typed
                    // again.
                    AppMessageBox.Show(msg, System.Windows.Forms.FormStartPosition.CenterScreen);

                    this.Keyword = string.Empty;
                    return;
                   
                }
                
            }
              

        }
    }
}
