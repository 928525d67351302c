/*
 * Implements the "points as cash" order discount. A member's points are exchanged for money, and
 * that money is taken off the order. Selecting it makes sure a member is chosen, asks the
 * calculation context for the minimum and maximum usable points, defaults the input to the maximum
 * and builds a hint. Confirming checks the input against the member's balance and that range, then
 * records the points in the context and sets the deduction. RefreshDiscount re-syncs the used
 * points with the context and works out whether points could instead buy products. Changing the
 * member, or disabling a matching discount item, unselects it.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System;
using System.Windows;

namespace PeltaLin.PaymentModule
{
    public class TicketPointViewModel : OrderDiscountOperateViewModel, ICustomerChange
    {
        private ICustomerPointRuleRepository _customerPointRuleRepository = ObjectsContainer.GetObject<ICustomerPointRuleRepository>(false);

        #region 构造函数
        public TicketPointViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context)
            : base(paymentPageViewModel, context)
        {
            // Replaces the base confirm command so it can't run once the exchange-date rule has
            // said no. While _exchangeDateEnable is still null, nothing has been checked yet and
            // confirming is allowed.
            this.ConfirmCommand = new ActionCommand(() => _exchangeDateEnable == null || _exchangeDateEnable.Value
                , () => Confirm());
            Caption = "Key_积分抵现".Localize("PeltaLin.PaymentModule", "积分抵现");
            // Restores a points deduction already stored in the context. The input is written to
            // the field directly, so no exchange money is recalculated here.
            if ((context.UsePoint ?? 0) > 0)
            {
                this._usedPoints = context.UsePoint.Value;
                if (context.Customer != null)
                {
                    this._inputPoints = context.Customer.Point;
                }
            }

            this.CustomerPoints = Context.Customer?.Point ?? decimal.Zero;
        }
        #endregion

        #region 属性
        private decimal _usedPoints;
        /// <summary>
        /// 已经使用的积分数量
        /// </summary>
        public decimal UsedPoints
        {
            get { return this._usedPoints; }
            private set
            {
                this._usedPoints = value;
                this.RaiseNotifyPropertyChanged(nameof(UsedPoints));
            }
        }

        private decimal _inputPoints;
        /// <summary>
        /// 输入的积分数量
        /// </summary>
        public decimal InputPoints
        {
            get { return this._inputPoints; }
            set
            {
                this._inputPoints = value;
                // The exchange money is recalculated before the change notification, so bindings
                // see both values updated together.
                this.RefreshExchangeMoneyByCustomerPoint(this._inputPoints);
                this.RaiseNotifyPropertyChanged(nameof(InputPoints));
            }
        }

        private decimal _exchangeMoney;
        /// <summary>
        /// 积分可以兑换的金额
        /// </summary>
        public decimal ExchangeMoney
        {
            get { return this._exchangeMoney; }
            private set
            {
                this._exchangeMoney = value;
                this.RaiseNotifyPropertyChanged(nameof(ExchangeMoney));
            }
        }

        private decimal _customerPoints;
        /// <summary>
        /// 会员积分数量
        /// </summary>
        public decimal CustomerPoints
        {
            get { return this._customerPoints; }
            private set
            {
                this._customerPoints = value;
                this.RaiseNotifyPropertyChanged(nameof(CustomerPoints));
            }
        }

        private bool hasPointExchangeProduct;
        /// <summary>
        /// 设置积分兑换的同时，是否有商品可兑换
        /// </summary>
        public bool HasPointExchangeProduct
        {
            get { return hasPointExchangeProduct; }
            set
            {
                hasPointExchangeProduct = value;
                this.RaiseNotifyPropertyChanged(nameof(HasPointExchangeProduct));
            }
        }

        private decimal _maxAvailablePoints;
        /// <summary>
        /// 本次收银预计可用积分最大数量
        /// </summary>
        public decimal MaxAvailablePoints
        {
            get { return _maxAvailablePoints; }
            private set
            {
                this._maxAvailablePoints = value;
                this.RaiseNotifyPropertyChanged(nameof(MaxAvailablePoints));
            }
        }

        private decimal _minAvailablePoints;
        /// <summary>
        /// 本次收银预计可用积分最小数量
        /// </summary>
        public decimal MinAvailablePoints
        {
            get { return _minAvailablePoints; }
            private set
            {
                this._minAvailablePoints = value;
                this.RaiseNotifyPropertyChanged(nameof(MinAvailablePoints));
            }
        }

        private string _hint;
        /// <summary>
        /// 积分使用提示语
        /// </summary>
        public string Hint
        {
            get { return _hint; }
            private set
            {
                this._hint = value;
                this.RaiseNotifyPropertyChanged(nameof(Hint));
            }
        }

        /// <summary>
        /// Null until ExchangeDateEnable runs, then the repository's answer. It also controls
        /// whether ConfirmCommand can execute.
        /// </summary>
        private bool? _exchangeDateEnable;

        #endregion

        #region 积分抵现设置
        /// <summary>
        /// 弹出积分抵现设置界面，获取最大和最小可兑换积分数
        /// </summary>
        protected override bool OnSelect()
        {
            if (!this.IsCustomerPointEditEnabled())
            {
                this.HasPointExchangeProduct = false;
                return false;
            }

            // Same rule as TrySelectCustomer: a null customer or UId 0 opens customer selection,
            // and selection fails if still none is chosen.
            if (this.Context.Customer == null || this.Context.Customer.UId == 0)
            {
                this.PaymentPageViewModel.CustomerEditViewModel.Select();
                if (this.Context.Customer == null || this.Context.Customer.UId == 0)
                {
                    return false;
                }
            }

            var msg = "";
            decimal maxExchangePoints = default(decimal), minExchangePoints = default(decimal);
            this.CustomerPoints = Context.Customer?.Point ?? decimal.Zero;
            Context.GetMaxMinUseCustomerPoint(out maxExchangePoints, out minExchangePoints);
            // Defaulting the input to the maximum runs the InputPoints setter, which fills
            // ExchangeMoney for that amount.
            this.InputPoints = maxExchangePoints;
            this.MaxAvailablePoints = maxExchangePoints;
            this.MinAvailablePoints = minExchangePoints;
            if (this.ExchangeDateEnable(out msg) == false)
            {
                this._exchangeDateEnable = false;
                this.Hint = msg;
            }
            else
            {
                this._exchangeDateEnable = true;
                // For example, a minimum of 100 and a maximum of 500 gives the hint
                // "本次预计可用积分范围100(最小值)~500(最大值)".
                this.Hint = string.Format("本次预计可用积分范围{0}(最小值)~{1}(最大值)".Localize("PeltaLin.PaymentModule"), this.MinAvailablePoints, this.MaxAvailablePoints);
            }

            // The hint and range above are already set when a zero balance ends selection here
            // with a message.
            if (this.CustomerPoints <= decimal.Zero)
            {
                this.Controller.ShowMessage("该会员账户没有积分可以抵现".Localize("PeltaLin.PaymentModule"));
                return false;
            }

            this.RefreshDiscount();

            return true;
        }

        protected override bool OnUnselectOperate()
        {
            // The field is cleared directly before the property, so the input is reset even though
            // the setter recalculates exchange money.
            this._inputPoints = default(decimal);
            this.UsedPoints = decimal.Zero;
            this.ExchangeMoney = decimal.Zero;
            this.InputPoints = decimal.Zero;
            string errorMsg = default(string);
            decimal exchangeMoney = default(decimal), usedPoints = default(decimal);
            // Passing zero points clears the points usage in the context. A context error is shown
            // and the unselect fails.
            if (!Context.SetUsePoint(ref usedPoints, out exchangeMoney, out errorMsg))
            {
                this.Controller.ShowMessage(errorMsg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 确认积分设置
        /// </summary>
        protected override bool OnConfirmOperate()
        {
            string errorMsg = "";
            // The checks run in this order: balance, sign, minimum, maximum. For example, with 300
            // points, minimum 100 and maximum 500, an input of 400 is stopped by the balance
            // check. An input of 50 passes the first two checks and is stopped by the minimum.
            if (this._inputPoints > this.CustomerPoints)
            {
                this.Controller.ShowMessage("Key_输入积分数量应小于会员积分数量".Localize("PeltaLin.PaymentModule", "输入积分数量应小于会员积分数量，请确认！"));
                return false;
            }

            if (this._inputPoints < decimal.Zero)
            {
                this.Controller.ShowMessage("Key_输入积分数量应不小于0".Localize("PeltaLin.PaymentModule", "输入积分数量应不小于0，请确认！"));
                return false;
            }

            if (this._inputPoints < this._minAvailablePoints)
            {
                this.Controller.ShowMessage(string.Format("Key_输入积分数量应不小于最小值".Localize("PeltaLin.PaymentModule", "输入积分数量应不小于{0}，请确认！"), this._minAvailablePoints));
                return false;
            }

            if (this._inputPoints > this.MaxAvailablePoints)
            {
                this.Controller.ShowMessage(string.Format("Key_输入积分数量应不大于最大值".Localize("PeltaLin.PaymentModule", "输入积分数量应不大于{0}，请确认！"), this.MaxAvailablePoints));
                return false;
            }

            decimal exchangeMoney = default(decimal);
            if (this.InputPoints > 0)
            {
                decimal useInputPoints = this.InputPoints;
                // The context may adjust the point count through the ref argument, and UsedPoints
                // takes the adjusted value.
                if (Context.SetUsePoint(ref useInputPoints, out exchangeMoney, out errorMsg))
                {
                    this.UsedPoints = useInputPoints;
                    // Points that buy no money are rolled back through OnUnselectOperate, so the
                    // context doesn't keep a deduction worth zero.
                    if (exchangeMoney == decimal.Zero && this.UsedPoints > decimal.Zero)
                    {
                        this.OnUnselectOperate();
                        return false;
                    }
                    this.ExchangeMoney = exchangeMoney;
                    DeductionAmount = this.ExchangeMoney;
                    return true;
                }
                else
                {
                    this.Controller.ShowMessage(errorMsg);
                    return false;
                }
            }
            else
            {
                // An input of zero is treated as removing the discount, and the dialog still
                // closes as confirmed. This branch is reached only when the minimum is 0 or less.
                this.Unselect();
                return true;
            }
        }

        protected override bool OnClosePage()
        {
            // Written to the field, so closing the page recalculates nothing and raises no
            // notification.
            this._inputPoints = default(decimal);
            return true;
        }
        #endregion

        #region 刷新优惠
        /// <summary>
        /// 第二步：通过计算模型刷新优惠
        /// </summary>
        public override void RefreshDiscount()
        {
            if (!this.IsCustomerPointEditEnabled())
            {
                this.HasPointExchangeProduct = false;
                return;
            }

            // A member with no points has nothing to refresh, and HasPointExchangeProduct keeps
            // its last value.
            if (this.CustomerPoints == decimal.Zero)
            {
                return;
            }

            decimal currentUsedPoints = this.UsedPoints, exchangeMoney = default(decimal);
            string errorMsg = default(string);
            // The context recalculates the deduction for the points already used and may change
            // the count through the ref argument. UsedPoints and DeductionAmount are updated only
            // when it succeeds.
            if (Context.RefreshUsePoint(ref currentUsedPoints, out exchangeMoney, out errorMsg))
            {
                this.UsedPoints = currentUsedPoints;
                this.DeductionAmount = exchangeMoney;
            }

            if (!Context.EnableAutoUsePointExchangeProduct)//如果不支持积分兑换商品
            {
                this.HasPointExchangeProduct = false;
                return;
            }

            //如果支持积分兑换，计算如果有积分兑换商品，会员偏重于兑换商品还是积分抵现
            decimal customerPoint = this.CustomerPoints;
            // A copy of the balance is passed so the call can't change CustomerPoints. The flag is
            // set only when the value that comes back is above zero.
            Context.GetExchangeProductByCustomerPoint(ref customerPoint);
            if (customerPoint > decimal.Zero)
            {
                this.HasPointExchangeProduct = true;
            }
            else
            {
                this.HasPointExchangeProduct = false;
            }
        }
        #endregion

        #region 计算方法
        /// <summary>
        /// 通过输入的会员积分数量计算积分可以兑换的现金
        /// </summary>
        /// <param name="usedPoints"></param>
        private void RefreshExchangeMoneyByCustomerPoint(decimal usedPoints)
        {
            if (!this.IsCustomerPointEditEnabled())
            {
                this.ExchangeMoney = decimal.Zero;
                return;
            }

            // The context may adjust the ref argument, but here only the money is kept and the
            // adjusted points are thrown away.
            this.ExchangeMoney = Context.GetExchangeMoneyByCustomerPoint(ref usedPoints);
        }
        #endregion

        #region 相关设置值校验方法       

        private bool IsCustomerPointEditEnabled()
        {
            // The option counts as editable only when a context exists, the option is enabled and
            // its entrance is shown. Every calculation above returns early or zeroes values
            // otherwise.
            return this.Context != null && this.IsEnabled && this.ShowEntrance == true;
        }

        private bool ExchangeDateEnable(out string msg)
        {
            msg = "";
            // Caches the repository's answer, which OnSelect and the ConfirmCommand can-execute
            // check both use.
            this._exchangeDateEnable = this._customerPointRuleRepository.EnableExchangeDate(out msg);
            // Line breaks are turned into spaces so the message fits in the one-line hint.
            msg = msg.Replace('\n', ' ').Replace('\r', ' ');
            return this._exchangeDateEnable.Value;
        }
        #endregion

        void ICustomerChange.OnCustomerChanging(long? currentCustomerUid, long? newCustomerUid)
        {
            // Dropping the discount before the member changes keeps the previous member's points
            // from staying on the order.
            this.Unselect();
        }

        void ICustomerChange.OnCustomerChanged(long? previousCustomerUid, long? currentCustomerUid)
        {

        }

        /// <summary>
        /// Ignores null items and any item that isn't a points-for-cash discount, and unselects
        /// this option only when such an item is disabled.
        /// </summary>
        internal void DisableDiscount(cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem discountDisplayItem)
        {
            if (discountDisplayItem == null)
            {
                return;
            }

            if (!discountDisplayItem.IsPointExchangeMoney())
            {
                return;
            }

            this.Unselect();
        }
    }
}
