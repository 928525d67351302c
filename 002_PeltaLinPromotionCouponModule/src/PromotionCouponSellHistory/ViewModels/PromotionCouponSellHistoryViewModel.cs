/*
 * Backs the coupon sale history window. Search runs a service query by the typed coupon code under
 * a wait message and turns each code of the returned order into a selectable item. Refresh
 * recomputes the selected count and the summed sell price whenever an item's selection changes.
 * RefundCommand checks that an order is loaded, that something is selected and that the total is
 * positive, then asks for confirmation. It sends the selected codes to the service, removes them
 * from the local coupon sale repository on success and runs Search again. CurrentCouponOrder
 * carries the searched order from Search to the refund.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PosTouch;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.PromotionCouponModule.PromotionCouponSellHistory.ViewModels
{
    public class PromotionCouponSellHistoryViewModel : Bindable
    {
        /// <summary>
        /// The window sets this after construction. Message boxes use it as their owner, and
        /// CloseCommand closes it.
        /// </summary>
        public WindowEx PromotionCouponSellHistoryWindow;

        #region Field
        private string inputKey;
        #endregion

        #region Property

        public string InputKey
        {
            get
            {
                return inputKey;
            }
            set
            {
                inputKey = value;
                this.RaiseNotifyPropertyChanged("InputKey");
            }
        }

        private ObservableCollection<PromotionCouponItem> promotionCouponItems;
        public ObservableCollection<PromotionCouponItem> PromotionCouponItems
        {
            get
            {
                return promotionCouponItems;
            }
            set
            {
                promotionCouponItems = value;
                this.RaiseNotifyPropertyChanged("PromotionCouponItems");
            }
        }

        /// <summary>
        /// Holds the order from the last successful search. Clear sets it to null, and
        /// RefundCommand refuses to run while it is null.
        /// </summary>
        private CouponOrder CurrentCouponOrder
        {
            get;
            set;
        }

        #endregion

        #region Command

        public IViewCommand SearchCommand
        {
            get
            {
                // Each read of the property builds a new command that calls Search.
                return new ActionCommand(obj => Search());
            }
        }

        public PromotionCouponSellHistoryViewModel()
        {
            // At construction PromotionCouponItems is still null, so this call only resets the
            // current order and the two totals.
            Clear();
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public void Search()
        {
            // A null or empty input stops here with a prompt. A whitespace-only input still
            // reaches the service.
            if (string.IsNullOrEmpty(InputKey))
            {
                MessageBox.Show(Window.GetWindow(this.PromotionCouponSellHistoryWindow), "请输入优惠券号！".Localize(), "系统消息".Localize());
                return;
            }

            string msg = "";
            CouponOrder CouponOrder = new CouponOrder();
            var couponServices = ObjectsContainer.GetObject<ICouponServices>();
            // The branch follows the bool that LockForWPF returns. The lambda writes CouponOrder
            // and msg through out parameters, and they are read after the call.
            if (WaitingWorkerThread.LockForWPF("正在礼券销售信息，请稍等。。。".Localize(), () =>
                {
                    return couponServices.QueryCouponOrderByCouponCode(this.InputKey, out CouponOrder, out msg);  
                }))
            {
                // A successful call that returns no order, or an order with no codes, is treated
                // as "not found".
                if (CouponOrder != null && CouponOrder.couponCodeInfoList != null && CouponOrder.couponCodeInfoList.Count > 0)
                {
                    var LstPromotionCouponItem = new List<PromotionCouponItem>();
                    LstPromotionCouponItem = CouponOrder.couponCodeInfoList.Select(T => new PromotionCouponItem(this, CouponOrder, T)).ToList();
                    // Assigning a new collection raises a change notification so the list rebinds.
                    // The Refresh that follows gives zero totals, because new items start
                    // unselected.
                    this.PromotionCouponItems = new ObservableCollection<PromotionCouponItem>(LstPromotionCouponItem);
                    this.CurrentCouponOrder = CouponOrder;
                    this.Refresh();
                }
                else
                {
                    this.Clear();
                    MessageBox.Show(Window.GetWindow(this.PromotionCouponSellHistoryWindow),
                        "找不到对应的优惠券销售记录，请确认！".Localize(), "系统消息".Localize());
                }
            }
            else
            {
                // A failed query clears the earlier results, so a refund cannot target the
                // previous order. A fallback text is used when the service returned no message.
                this.Clear();
                if (string.IsNullOrEmpty(msg))
                {
                    msg = "查询优惠券销售记录异常，请确认！".Localize();
                }
                MessageBox.Show(Window.GetWindow(this.PromotionCouponSellHistoryWindow),
                    msg, "系统消息".Localize());
            }
        }

        /// <summary>
        /// 清除值
        /// </summary>
        public void Clear()
        {
            // The existing collection is emptied in place rather than replaced, so the view stays
            // bound to the same instance.
            this.CurrentCouponOrder = null;
            if (this.PromotionCouponItems != null)
            {
                this.PromotionCouponItems.Clear();
            }           
            this.SelectedCount = 0;
            this.SelectedTotalAmount = 0;
        }
        #endregion

        #region 退券

        private int selectedCount;
        public int SelectedCount
        {
            get
            {
                return selectedCount;
            }
            set
            {
                selectedCount = value;
                this.RaiseNotifyPropertyChanged("SelectedCount");
            }
        }

        private decimal selectedTotalAmount;
        public decimal SelectedTotalAmount
        {
            get
            {
                return selectedTotalAmount;
            }
            set
            {
                selectedTotalAmount = value;
                this.RaiseNotifyPropertyChanged("SelectedTotalAmount");
            }
        }

        public void Refresh()
        {
            // A null or empty list returns early and leaves the totals unchanged. Clear resets
            // them itself.
            if (this.PromotionCouponItems == null || this.PromotionCouponItems.Count == 0)
                return;

            this.SelectedCount = this.PromotionCouponItems.Where(T => T.IsSelected).Count();
            // For example, two selected codes with sell prices 50 and 30 give a SelectedCount of 2
            // and a SelectedTotalAmount of 80.
            this.SelectedTotalAmount = this.PromotionCouponItems.Where(T => T.IsSelected).Sum(O => O.CouponCodeInfo.sellPrice);
        }

        public IViewCommand RefundCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (this.CurrentCouponOrder == null)
                    {
                        MessageBox.Show(Window.GetWindow(this.PromotionCouponSellHistoryWindow),
                            "请先查询优惠券销售信息！".Localize(), "系统消息".Localize());
                        return;
                    }
                    if (this.SelectedCount <= 0)
                    {
                        MessageBox.Show(Window.GetWindow(this.PromotionCouponSellHistoryWindow),
                            "请选择优惠券！".Localize(), "系统消息".Localize());
                        return;
                    }
                    // A zero or negative total blocks the refund even when rows are selected.
                    if (this.SelectedTotalAmount <= 0)
                    {
                        MessageBox.Show(Window.GetWindow(this.PromotionCouponSellHistoryWindow),
                            "退款金额异常！".Localize(), "系统消息".Localize());
                        return;
                    }
                    // The confirmation shows the total to be refunded, and any answer other than
                    // Yes cancels.
                    if (MessageBox.Show(Window.GetWindow(this.PromotionCouponSellHistoryWindow),
                        string.Format("退款金额{0}".Localize(), this.SelectedTotalAmount), "系统消息".Localize(), PeltaLin.UIKit.Controls.MessageBoxButton.YesNo)
                        != MessageBoxResult.Yes)
                    {
                        return;
                    }

                    string msg = "";
                    var couponServices = ObjectsContainer.GetObject<ICouponServices>();
                    if (WaitingWorkerThread.LockForWPF("正在操作退券，请稍等。。。".Localize(), () =>
                        {
                            // The order number and the selected codes are sent together. The code
                            // list is built from the IsSelected flags at the moment of the call.
                            return couponServices.RefundCouponCodeOfCouponOrder(this.CurrentCouponOrder.couponOrderNo
                                                                              , this.PromotionCouponItems.Where(T => T.IsSelected).Select(O => O.CouponCodeInfo.couponCode).ToList()
                                                                              , out msg);
                        }))
                    {
                        // Only after the service reports success are the same selected codes
                        // deleted from the local coupon sale repository. This happens before
                        // Search reloads the rows.
                        ObjectsContainer.GetObject<ICouponSaleRepository>().DeleteCouponSale(this.PromotionCouponItems.Where(T => T.IsSelected).Select(O => O.CouponCodeInfo.couponCode).ToList());
                        MessageBox.Show(Window.GetWindow(this.PromotionCouponSellHistoryWindow),
                            "退款成功！".Localize(), "系统消息".Localize());
                        // Searches again with the same InputKey, so the rows show their new states
                        // and the selection is reset.
                        this.Search();
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(msg))
                        {
                            msg = "退款失败！".Localize();
                        }
                        MessageBox.Show(Window.GetWindow(this.PromotionCouponSellHistoryWindow),
                            msg,
                            "系统消息".Localize());
                    }

                });
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The null check lets the command run without error when the window was never
                    // set.
                    if (this.PromotionCouponSellHistoryWindow != null)
                    {
                        this.PromotionCouponSellHistoryWindow.Close();
                    }
                });
            }
        }

        #endregion

    }
}
