/*
 * Converts the customer's points into a money discount on the order. Selecting the operation needs
 * a customer first; without one, the customer edit page opens and keeps a reference back to this
 * instance. With a customer, it loads the balance and the allowed minimum and maximum from the
 * context and preselects the maximum. Every change to UsedPoint recomputes ExchangeMoney through
 * the context. The keyboard confirm validates the amount, applies it with SetUsePoint and adds
 * this instance to the page's discount list; removal sets the context's points back to zero.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Core;
using PosTouch.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin.PaymentModule;

namespace PosTouch.ViewModels.Payments
{
    public partial class TicketPointViewModel : TicketOperateViewModel
    {
        bool hasPointExchangeProduct;
        /// <summary>
        /// Bounds from the context, filled only when SelectCommand runs with a customer; they stay
        /// 0 until then and feed the confirm checks.
        /// </summary>
        decimal maxUsePoint;
        decimal minUsePoint;
        decimal usedPoint;
        decimal exchangeMoney;
        decimal customerPoint;

        public TicketPointViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
            :base(pageViewModel, context)
        {
            this.Caption = "Key_积分抵现".Localize("Full", "积分抵现");
        }

        public override IViewCommand SelectCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // A customer whose UId is 0 is handled the same as a null customer.
                    if (context.Customer == null || context.Customer.UId == 0)
                    {
                        pageViewModel.PaymentOpratePageData = new PeltaLin.PaymentModule.ViewModels.PaymentPages.CustomerEditViewModel(pageViewModel, context) { FromData = this };
                    }
                    else
                    {
                        this.CustomerPoint = context.Customer?.Point ?? 0;
                        this.context.GetMaxMinUseCustomerPoint(out maxUsePoint, out minUsePoint);

                        // A value entered earlier is kept; only a zero amount is replaced with the
                        // maximum, and the setter then recomputes ExchangeMoney.
                        if (this.UsedPoint == 0)
                        {
                            this.UsedPoint = maxUsePoint;
                        }

                        if (!this.context.EnableAutoUsePointExchangeProduct)
                        {
                            this.HasPointExchangeProduct = false;
                            pageViewModel.PaymentOpratePageData = this;
                        }
                        else
                        {
                            // A copy is passed by ref so the context can change it without
                            // touching UsedPoint; only the value it leaves decides the flag, and a
                            // value above 0 means points can buy exchange products.
                            decimal tmp = this.UsedPoint;
                            context.GetExchangeProductByCustomerPoint(ref tmp);

                            if (tmp > 0)
                            {
                                this.HasPointExchangeProduct = true;
                            }
                            else
                            {
                                this.HasPointExchangeProduct = false;
                            }

                            pageViewModel.PaymentOpratePageData = this;
                        }
                    }
                });
            }
        }

        public bool HasPointExchangeProduct
        {
            get
            {
                return hasPointExchangeProduct;
            }
            set
            {
                hasPointExchangeProduct = value;
                this.NotifyPropertyChanged(nameof(HasPointExchangeProduct), false);
            }
        }

        public decimal UsedPoint
        {
            get
            {
                return usedPoint;
            }
            set
            {
                // The field is written before the refresh so the calculation sees the new amount;
                // ExchangeMoney therefore notifies before UsedPoint.
                usedPoint = value;
                RefreshExchangeMoneyByCustomerPoint();
                this.NotifyPropertyChanged(o => o.UsedPoint);
            }
        }

        public decimal ExchangeMoney
        {
            get
            {
                return exchangeMoney;
            }
            set
            {
                exchangeMoney = value;
                this.NotifyPropertyChanged(o => o.ExchangeMoney);
            }
        }

        public decimal CustomerPoint
        {
            get
            {
                return customerPoint;
            }
            set
            {
                customerPoint = value;
                this.NotifyPropertyChanged(o => o.CustomerPoint);
            }
        }

        private void RefreshExchangeMoneyByCustomerPoint()
        {
            // The copy is passed by ref so any adjustment the context makes to the point count
            // stays out of usedPoint.
            decimal usedPointUsedForExchangeProduct = usedPoint;
            this.ExchangeMoney = context.GetExchangeMoneyByCustomerPoint(ref usedPointUsedForExchangeProduct);
        }

        public override void RemoveOperate()
        {
            string error = null;
            decimal changeMoney = 0, usedPointUsedForExchangeProduct;
            // Setting zero points in the context clears the redemption; if that fails, the error
            // is shown and the local values stay as they were.
            usedPointUsedForExchangeProduct = 0;
            if (!context.SetUsePoint(ref usedPointUsedForExchangeProduct, out changeMoney, out error))
            {
                AppMessageBox.Show(error, FormStartPosition.CenterScreen);
                return;
            }

            // The field is reset directly, which skips the setter's recalculation and the
            // UsedPoint notification; ExchangeMoney is cleared through its property so the view
            // updates.
            this.usedPoint = 0;
            this.ExchangeMoney = 0;
            pageViewModel.PaymentOpratePageData = pageViewModel;
        }

        public override IViewCommand KeyboardConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    string error = "";

                    var repo = ObjectsContainer.GetObject<ICustomerPointRuleRepository>(false);
                    // The repository check runs first; when it fails, its error is shown and
                    // nothing else happens.
                    bool success = repo.EnableExchangeDate(out error);

                    if (!success)
                    {
                        AppMessageBox.Show(error, FormStartPosition.CenterScreen);
                        return;
                    }

                    decimal changeMoney = 0;

                    // Checks run in this order and the first failure stops: above the balance,
                    // negative, below the minimum, above the maximum. For example, with a balance
                    // of 500, a minimum of 100 and a maximum of 300, entering 350 passes the first
                    // three checks and is rejected by the maximum.
                    if (usedPoint > CustomerPoint)
                    {
                        AppMessageBox.Show("Key_输入积分数量应小于会员积分数量".Localize("Full", "输入积分数量应小于会员积分数量，请确认！"), FormStartPosition.CenterScreen);
                        return;
                    }

                    if (usedPoint < 0)
                    {
                        AppMessageBox.Show("Key_输入积分数量应不小于0".Localize("Full", "输入积分数量应不小于0，请确认！"), FormStartPosition.CenterScreen);
                        return;
                    }

                    if (usedPoint < minUsePoint)
                    {
                        AppMessageBox.Show("Key_输入积分数量应不小于最小值".Localize("Full", "输入积分数量应不小于" + minUsePoint + "，请确认！"), FormStartPosition.CenterScreen);
                        return;
                    }

                    if (usedPoint > maxUsePoint)
                    {
                        AppMessageBox.Show("Key_输入积分数量应不大于最大值".Localize("Full", "输入积分数量应不大于" + maxUsePoint + "，请确认！"), FormStartPosition.CenterScreen);
                        return;
                    }

                    if (UsedPoint > 0)
                    {
                        // The context may change the point count it accepts; the accepted value
                        // goes to the field and is notified without the setter, so ExchangeMoney
                        // comes from changeMoney rather than a fresh recalculation.
                        decimal usedPointUsedForExchangeProduct = UsedPoint;
                        if (context.SetUsePoint(ref usedPointUsedForExchangeProduct, out changeMoney, out error))
                        {
                            usedPoint = usedPointUsedForExchangeProduct;
                            this.NotifyPropertyChanged(o => o.UsedPoint);

                            // A positive point amount that yields no money is handled as removal
                            // of the operation.
                            if (changeMoney == 0 && UsedPoint > 0)
                            {
                                ViewCommandExecutor.RunCommand(RemoveCommand);
                            }
                            else
                            {
                                ExchangeMoney = changeMoney;

                                if (pageViewModel.Discounts == null)
                                {
                                    pageViewModel.Discounts = new System.Collections.ObjectModel.ObservableCollection<OrderDiscountOperateViewModel>();
                                }

                                // The discount row shows the money as Amount and the point count
                                // as its detail text.
                                this.Amount = ExchangeMoney;
                                this.DetailContent = string.Format("使用{0}分".Localize(), this.UsedPoint);

                                // The Contains check stops repeated confirms from listing the same
                                // operation twice.
                                if (!pageViewModel.Discounts.Contains(this))
                                    pageViewModel.Discounts.Add(this);

                                pageViewModel.RefreshOrderDiscountAndPayments();
                                pageViewModel.PaymentOpratePageData = pageViewModel;
                            }
                        }
                        else
                        {
                            AppMessageBox.Show(error, FormStartPosition.CenterScreen);
                        }
                    }
                    else
                    {
                        // Confirming zero points removes the operation, then returns the operation
                        // area to the page.
                        ViewCommandExecutor.RunCommand(RemoveCommand);
                        this.pageViewModel.PaymentOpratePageData = pageViewModel;
                    }
                });
            }
        }

        public override void RefreshCustomerInfo()
        {
            // When there is no customer, the balance becomes 0.
            this.CustomerPoint = context.Customer?.Point ?? 0;
        }
    }
}
