/*
 * Manages the whole-order discount on the payment page in three exclusive modes: a percentage
 * rate, a fixed deduction, or a new order total. Each public entry point unselects a different
 * applied mode, selects this view model, and runs a handler. The handler checks the input, builds
 * a preview (RoughDiscountAmount, RoughDiscountRate) and passes it to the wipe-zero view model
 * before Confirm is called. OnConfirmOperate runs a chain of checks and only then writes the
 * discount to the Context and records it in CurrentDiscountMethod. OnUnselectOperate reverts it in
 * the Context and clears every input and applied value. _inputDiscountMethod tracks the mode being
 * entered, while CurrentDiscountMethod tracks the one applied.
 */
using cn.dalrerio.peltalin.checkout.vo;
using PosTouch;
using PosTouch.DAL;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System.Linq;
using System.Windows.Input;
using static PeltaLin.UIKit.Controls.MessageBox;

namespace PeltaLin.PaymentModule
{
	public partial class TicketDiscountViewModel : OrderDiscountOperateViewModel
	{
		#region isDiscountByDiscountRateEnabled
		
		/// <summary>
		/// Enable flag for rate discounts, read by OnConfirmOperate before a rate is applied; the
		/// setter raises change notification on every assignment.
		/// </summary>
		private bool _isDiscountByDiscountRateEnabled;
		public bool IsDiscountByDiscountRateEnabled 
		{
			get { return _isDiscountByDiscountRateEnabled; }
			set 
			{ 
				_isDiscountByDiscountRateEnabled = value;
				RaiseNotifyPropertyChanged("IsDiscountByDiscountRateEnabled");
			}
		}

		#endregion	// isDiscountByDiscountRateEnabled

		#region discountByDiscountRateCommand

		/// <summary>
		/// 折扣输入
		/// </summary>
		public ICommand DiscountByDiscountRateCommand { get; private set; }

		/// <summary>
		/// 折扣使用折扣率参数调用
		/// </summary>
		/// <param name="deductionAmount">折扣</param>
		public bool DiscountByDiscountRate(decimal deductionAmount)
		{
			// Only one whole-order method is applied at a time, so a different applied method is
			// unselected before a rate is entered.
			if (CurrentDiscountMethod != DiscountMethods.DiscountRate)
				Unselect();

			// The handler and Confirm run only if Select(false) succeeds; otherwise nothing is
			// changed and false is returned.
			if (Select(false))
			{
				DiscountByDiscountRateHandler(deductionAmount);

				// The handler only fills the input and preview state; the rate reaches the Context
				// in OnConfirmOperate.
				return Confirm();
			}

			return false;
		}

		/// <summary>
		/// 处理折扣信息(折扣方式：折扣率)
		/// </summary>
		/// <param name="discountRateString">折扣</param>
		private void DiscountByDiscountRateHandler(string discountRateString)
		{
			// 100 means full price (no discount) and is what the rate box falls back to on bad
			// input.
			const int DefaultRate = 100;

			// ErrorInfo is cleared first so an earlier error does not survive, and empty input
			// then leaves everything else untouched.
			ErrorInfo = "";

			if (string.IsNullOrEmpty(discountRateString))
				return;

			decimal discountRate = 0;
			// On a parse failure every input box is reset to the no-discount state before the rate
			// box is set to 100 and the error is shown.
			if (!decimal.TryParse(discountRateString, out discountRate))
			{
				ResetInputDicountInfo();
				InputDiscountRate = DefaultRate;
				ErrorInfo = Localize("输入金额非法！");
				return;
			}

			// The parsed value goes through the decimal overload, which does the range check and
			// the preview.
			DiscountByDiscountRateHandler(discountRate);
		}

		/// <summary>
		/// 处理折扣信息(折扣方式：折扣率)
		/// </summary>
		/// <param name="discountRate">折扣</param>
		private void DiscountByDiscountRateHandler(decimal discountRate)
		{
			const int DefaultRate = 100;

			// Entering a manual discount deselects the free-order option on the payment page.
			PaymentPageViewModel.FreeOrderViewModel.Unselect();

			ErrorInfo = "";

			bool valid = true;
			// Only negative rates are rejected; a rate above 100 passes and previews a total above
			// the order amount.
			if (discountRate < 0)
				valid = false;

			if (!valid)
			{
				ResetInputDicountInfo();
				InputDiscountRate = DefaultRate;
				ErrorInfo = Localize("输入金额非法！");
				return;
			}

			// OnConfirmOperate branches on this field, not on CurrentDiscountMethod, so it must be
			// set before confirming.
			_inputDiscountMethod = DiscountMethods.DiscountRate;
			InputDiscountRate = discountRate;

			// fixedAmount is the part of the order excluded from whole-order discount; only
			// OrderAmount minus this part is scaled by the rate.
			var fixedAmount = base.Context.GetTotalAmountByDisableEntireDiscount();

			var discountAmount = OrderAmount - fixedAmount;
			// When the whole order is fixed there is nothing to scale, and returning here avoids
			// dividing by zero; the previous preview values stay as they were.
			if (discountAmount == 0) return;

			// 整单折扣后折扣金额 = 上面打折金额 * 优惠折扣 + 固价金额
			RoughDiscountAmount = (OrderAmount - fixedAmount) * discountRate / 100 + fixedAmount;
			// 实际折扣比率
			RoughDiscountRate = (RoughDiscountAmount - fixedAmount) / discountAmount * 100;

			// With OrderAmount 200, fixed 50 and rate 80, RoughDiscountAmount = 150 * 80 / 100 +
			// 50 = 170 and RoughDiscountRate = (170 - 50) / 150 * 100 = 80; the preview total 170
			// goes to the wipe-zero view model.
			PaymentPageViewModel.WipeZeroViewModel.CaculateWipeZero(RoughDiscountAmount);
		}

		#endregion	// discountByDiscountRateCommand

		#region isDiscountByDeductionAmountEnabled
		
		/// <summary>
		/// Enable flag for deductions, checked by OnConfirmOperate before a deduction is applied.
		/// </summary>
		private bool _isDiscountByDeductionAmountEnabled;
		public bool IsDiscountByDeductionAmountEnabled 
		{
			get { return _isDiscountByDeductionAmountEnabled; }
			set 
			{ 
				_isDiscountByDeductionAmountEnabled = value;
				RaiseNotifyPropertyChanged("IsDiscountByDeductionAmountEnabled");
			}
		}

		#endregion	// isDiscountByDeductionAmountEnabled

		#region discountByDeductionAmountCommand

		/// <summary>
		/// 立减输入
		/// </summary>
		public ICommand DiscountByDeductionAmountCommand { get; private set; }

		/// <summary>
		/// 立减使用优惠金额调用
		/// </summary>
		/// <param name="deductionAmountString">优惠金额</param>
		public bool DiscountByDeductionAmount(string deductionAmountString)
		{
			decimal deductionAmount;
			// Text that does not parse returns false without touching the input boxes or
			// ErrorInfo.
			if (decimal.TryParse(deductionAmountString, out deductionAmount))
			{
				return DiscountByDeductionAmount(deductionAmount);
			}

			return false;
		}

		/// <summary>
		/// 立减使用优惠金额调用
		/// </summary>
		/// <param name="deductionAmount">优惠金额</param>
		public bool DiscountByDeductionAmount(decimal deductionAmount)
		{
			// A different applied method is unselected first so the deduction replaces it rather
			// than stacking on it.
			if (CurrentDiscountMethod != DiscountMethods.Deduction)
				Unselect();

			if (Select(false))
			{
				DiscountByDeductionAmountHandler(deductionAmount);
				// A non-empty ErrorInfo is how the handler reports rejected input, so Confirm is
				// skipped.
				if (!string.IsNullOrEmpty(ErrorInfo))
					return false;

				return Confirm();
			}

			return false;
		}

		/// <summary>
		/// 处理立减信息(立减方式：立减额)
		/// </summary>
		/// <param name="deductionAmountString">优惠金额</param>
		private void DiscountByDeductionAmountHandler(string deductionAmountString)
		{
			// Cleared first; empty text then returns without changing the input or preview.
			ErrorInfo = "";

			if (string.IsNullOrEmpty(deductionAmountString))
				return;

			decimal deductionAmount = 0;
			// On a parse failure the inputs are reset and the deduction box is set to 0 before the
			// error is shown.
			if (!decimal.TryParse(deductionAmountString, out deductionAmount))
			{
				ResetInputDicountInfo();
				decimal inputDeductionAmount = 0;
				InputDeductionAmount = inputDeductionAmount;
				ErrorInfo = Localize("输入金额非法！");
				return;
			}

			DiscountByDeductionAmountHandler(deductionAmount);
		}

		/// <summary>
		/// 处理折立减信息(立减方式：立减额)
		/// </summary>
		/// <param name="deductionAmount">优惠金额</param>
		private void DiscountByDeductionAmountHandler(decimal deductionAmount)
		{
			PaymentPageViewModel.FreeOrderViewModel.Unselect();

			ErrorInfo = "";

			bool valid = true;
			// The deduction must lie between 0 and OrderAmount, both inclusive; a deduction equal
			// to OrderAmount previews a total of 0.
			if (deductionAmount < 0 || deductionAmount > OrderAmount)
				valid = false;

			if (!valid)
			{
				ResetInputDicountInfo();
				decimal inputDeductionAmount = 0;
				InputDeductionAmount = inputDeductionAmount;
				ErrorInfo = Localize("输入金额非法！");
				return;
			}

			// Records deduction as the mode being entered, so OnConfirmOperate takes its deduction
			// branch.
			_inputDiscountMethod = DiscountMethods.Deduction;
			InputDeductionAmount = deductionAmount;

			var fixedAmount = base.Context.GetTotalAmountByDisableEntireDiscount();

			// The preview total is set before the zero check, so it updates even when the whole
			// order is fixed.
			RoughDiscountAmount = OrderAmount - deductionAmount;

			var discountAmount = OrderAmount - fixedAmount;
			if (discountAmount == 0) return;

			// With OrderAmount 200, fixed 50 and deduction 30, the preview is 170 and the rate
			// (170 - 50) / 150 * 100 = 80; a deduction of 180 gives 20 and a rate of -20, which
			// CheckDisableEntireDiscount rejects because 20 is below 50.
			RoughDiscountRate = (RoughDiscountAmount - fixedAmount) / discountAmount * 100;

			PaymentPageViewModel.WipeZeroViewModel.CaculateWipeZero(RoughDiscountAmount);
		}

		#endregion	// discountByDeductionAmountCommand
		#region isDiscountByChangePriceEnabled
		
		/// <summary>
		/// Enable flag for changing the price, checked by OnConfirmOperate before a new total is
		/// applied.
		/// </summary>
		private bool _isDiscountByChangePriceEnabled;
		public bool IsDiscountByChangePriceEnabled 
		{
			get { return _isDiscountByChangePriceEnabled; }
			set 
			{ 
				_isDiscountByChangePriceEnabled = value;
				RaiseNotifyPropertyChanged("IsDiscountByChangePriceEnabled");
			}
		}

		#endregion	// isDiscountByChangePriceEnabled

		#region discountByChangePriceCommand

		/// <summary>
		/// 改价输入
		/// </summary>
		public ICommand DiscountByChangePriceCommand { get; private set; }

		/// <summary>
		/// 改价使用新价格参数调用
		/// </summary>
		/// <param name="newPriceString">新价格</param>
		public bool DiscountByChangePrice(string newPriceString)
		{
			decimal newPrice;

			// Unlike the deduction overload, parse failure here also resets the inputs and puts
			// the new-price box back at OrderAmount.
			if (decimal.TryParse(newPriceString, out newPrice))
			{
				return DiscountByChangePrice(newPrice);
			}
			ResetInputDicountInfo();
			InputNewPrice = OrderAmount;
			return false;
		}

		/// <summary>
		/// 改价使用新价格参数调用
		/// </summary>
		/// <param name="newPrice">新价格</param>
		public bool DiscountByChangePrice(decimal newPrice)
		{
			// A new price equal to the payment page's order amount needs no discount, so it
			// succeeds without selecting or confirming anything.
			if (newPrice == PaymentPageViewModel.OrderAmount)
			{
				return true;
			}
			if (CurrentDiscountMethod != DiscountMethods.ChangePrice)
				Unselect();

			// Runs the handler only if selection succeeds; a handler error stops before Confirm.
			if (Select(false))
			{
				DiscountByChangePriceHandler(newPrice);
				if (!string.IsNullOrEmpty(ErrorInfo))
					return false;

				return Confirm();
			}

			return false;
		}

		/// <summary>
		/// 处理改价信息(改价方式：new价)
		/// </summary>
		/// <param name="newOrderAmountString">新订单金额</param>
		private void DiscountByChangePriceHandler(string newOrderAmountString)
		{
			// Cleared first; empty text returns without changing anything else.
			ErrorInfo = "";

			if (string.IsNullOrEmpty(newOrderAmountString))
				return;

			decimal newOrderAmount = 0;
			// Bad text resets all inputs and shows OrderAmount again in the new-price box.
			if (!decimal.TryParse(newOrderAmountString, out newOrderAmount))
			{
				ResetInputDicountInfo();
				InputNewPrice = OrderAmount;
				ErrorInfo = Localize("输入金额非法！");				
				return;
			}

			DiscountByChangePriceHandler(newOrderAmount);
		}

		/// <summary>
		/// 处理改价信息(改价方式：new价)
		/// </summary>
		/// <param name="newOrderAmount">新订单金额</param>
		private void DiscountByChangePriceHandler(decimal newOrderAmount)
		{
			PaymentPageViewModel.FreeOrderViewModel.Unselect();

			ErrorInfo = "";

			bool valid = true;
			// Only negative totals are rejected; a total above OrderAmount is accepted and gives a
			// rate above 100, e.g. OrderAmount 200, fixed 50, new 230 gives (230 - 50) / 150 * 100
			// = 120.
			if (newOrderAmount < 0)
				valid = false;

			if (!valid)
			{
				ResetInputDicountInfo();
				InputNewPrice = OrderAmount;
				ErrorInfo = Localize("输入金额非法！");
				return;
			}

			_inputDiscountMethod = DiscountMethods.ChangePrice;
			InputNewPrice = newOrderAmount;
			var fixedAmount = base.Context.GetTotalAmountByDisableEntireDiscount();

			// In this mode the preview total is simply the entered price.
			RoughDiscountAmount = newOrderAmount;

			var discountAmount = OrderAmount - fixedAmount;
			if (discountAmount == 0) return;

			RoughDiscountRate = (RoughDiscountAmount - fixedAmount) / discountAmount * 100;

			PaymentPageViewModel.WipeZeroViewModel.CaculateWipeZero(RoughDiscountAmount);
		}

		#endregion	// discountByChangePriceCommand

		#region CurrentDiscountMethod
		
		/// <summary>
		/// Applied method; null means no whole-order discount is applied. The setter also updates
		/// Caption to match.
		/// </summary>
		private DiscountMethods? _currentDiscountMethod;

		/// <summary>
		/// 当前折扣方式
		/// </summary>
		public DiscountMethods? CurrentDiscountMethod
		{
			get { return _currentDiscountMethod; }
			private set 
			{ 
				_currentDiscountMethod = value;

				RefreshCaption();

				RaiseNotifyPropertyChanged("CurrentDiscountMethod");
			}
		}

		#endregion	// CurrentDiscountMethod

		#region OrderAmount

		/// <summary>
		/// The amount the whole-order discount is based on, reloaded from the Context in OnSelect,
		/// ResetInputDicountInfo and RefreshDiscount.
		/// </summary>
		private decimal _orderAmount;

		/// <summary>
		/// 订单金额
		/// </summary>
		public decimal OrderAmount
		{
			get { return _orderAmount; }
			private set { this.RaiseNotifyPropertyChanged(ref _orderAmount, value, "OrderAmount"); }
		}

		#endregion	// OrderAmount

		#region DiscountedAmount

		/// <summary>
		/// Order total after the applied discount; set on confirm, on unselect, and in OnSelect
		/// when no method is applied.
		/// </summary>
		private decimal _discountedAmount;

		/// <summary>
		/// 折后金额
		/// </summary>
		public decimal DiscountedAmount
		{
			get { return _discountedAmount; }
			private set 
			{
				_discountedAmount = value;
				RaiseNotifyPropertyChanged("DiscountedAmount");
			}
		}

		#endregion	// DiscountedAmount

		#region DiscountRate
		
		private decimal? _discountRate;

		/// <summary>
		/// 折扣比率(百分比)
		/// </summary>
		public decimal? DiscountRate
		{
			get { return _discountRate; }
			private set 
			{
				// Negative rates are ignored silently; null compares false here, so assigning null
				// still clears the value.
				if (value < 0)
					return;

				_discountRate = value;
				RaiseNotifyPropertyChanged("DiscountRate");
			}
		}

		#endregion	// DiscountRate

		#region inputNewPrice

		/// <summary>
		/// Value of the new-price box; null after unselect.
		/// </summary>
		private decimal? _inputNewPrice;

		/// <summary>
		/// 输入的价格
		/// </summary>
		public decimal? InputNewPrice
		{
			get { return _inputNewPrice; }
			private set 
			{
				_inputNewPrice = value;
				RaiseNotifyPropertyChanged("InputNewPrice");
			}
		}

		#endregion	// inputNewPrice

		#region inputDeductionAmount

		/// <summary>
		/// Value of the deduction box; null after unselect.
		/// </summary>
		private decimal? _inputDeductionAmount;

		/// <summary>
		/// 输入的优惠金额
		/// </summary>
		public decimal? InputDeductionAmount
		{
			get { return _inputDeductionAmount; }
			private set 
			{
				_inputDeductionAmount = value;
				RaiseNotifyPropertyChanged("InputDeductionAmount");
			}
		}

		#endregion	// inputDeductionAmount

		#region inputDiscountRate

		/// <summary>
		/// Value of the rate box in percent; null after unselect.
		/// </summary>
		private decimal? _inputDiscountRate;

		/// <summary>
		/// 输入的折扣比率
		/// </summary>
		public decimal? InputDiscountRate
		{
			get { return _inputDiscountRate; }
			private set 
			{
				_inputDiscountRate = value;
				RaiseNotifyPropertyChanged("InputDiscountRate");
			}
		}

		#endregion	// inputDiscountRate

		#region roughDiscountAmount

		/// <summary>
		/// Previewed order total for the input being entered, compared against the fixed amount and
		/// cashier limits on confirm.
		/// </summary>
		private decimal _roughDiscountAmount;

		/// <summary>
		/// 大致折扣金额
		/// </summary>
		public decimal RoughDiscountAmount
		{
			get { return _roughDiscountAmount; }
			private set 
			{
				_roughDiscountAmount = value;
				RaiseNotifyPropertyChanged("RoughDiscountAmount");
			}
		}

		#endregion	// roughDiscountAmount

		#region roughDiscountRate

		/// <summary>
		/// Previewed rate in percent of the discountable part; 100 means no discount.
		/// </summary>
		private decimal _roughDiscountRate;

		/// <summary>
		/// 大致折扣比率
		/// </summary>
		public decimal RoughDiscountRate
		{
			get { return _roughDiscountRate; }
			private set 
			{
				_roughDiscountRate = value;
				RaiseNotifyPropertyChanged("RoughDiscountRate");
			}
		}

		#endregion	// roughDiscountRate

		#region ErrorInfo
		
		/// <summary>
		/// A non-empty value tells the entry points that the handler rejected the input.
		/// </summary>
		private string _errorInfo;

		/// <summary>
		/// 错误信息
		/// </summary>
		public string ErrorInfo
		{
			get { return _errorInfo; }
			private set 
			{ 
				_errorInfo = value;
				RaiseNotifyPropertyChanged("ErrorInfo");
			}
		}

		#endregion	// ErrorInfo

		#region inputDiscountMethod

		/// <summary>
		/// 输入的折扣方式
		/// </summary>
		private DiscountMethods? _inputDiscountMethod = null;

		#endregion	// inputDiscountMethod

		#region Private Procedures

		/// <summary>
		/// 刷新标题
		/// </summary>
		private void RefreshCaption()
		{
			// null and any other value fall back to the same caption as the rate mode.
			switch (CurrentDiscountMethod)
			{
				case DiscountMethods.DiscountRate:
					Caption = Localize("Key_整单折扣", "整单折扣");
					break;
				case DiscountMethods.Deduction:
					Caption = Localize("Key_整单立减", "整单立减");
					break;
				case DiscountMethods.ChangePrice:
					Caption = Localize("Key_整单改价", "整单改价");
					break;
				default:
					Caption = Localize("Key_整单折扣", "整单折扣");
					break;
			}
		}

		/// <summary>
		/// 禁用折扣
		/// </summary>
		/// <param name="discountDisplayItem">折扣值授权办理对象</param>
		internal void DisableDiscount(DiscountDisplayItem discountDisplayItem)
		{
			// A null item means there is nothing to check.
			if (discountDisplayItem == null)
				return;

			// Only items that carry a manual order amount, manual order discount or manual
			// reduction amount cause the discount to be unselected.
			if (!discountDisplayItem.IsManualOrderAmount()
				&& !discountDisplayItem.IsManualOrderDiscount()
				&& !discountDisplayItem.IsManualOrderReductionAmount())
				return;

			Unselect();
		}

		#endregion	// Private Procedures

		#region Overrides

		protected override bool OnSelect()
		{
			// The payment page is refreshed before the base amount is read, so OrderAmount
			// reflects the current discounts and payments.
			PaymentPageViewModel.RefreshOrderDiscountAndPayments();
			OrderAmount = base.Context.GetOrderDiscountBaseOnAmount();

			// Fills the input box of the applied method from its applied value; the rate box falls
			// back to 100 if no rate is stored.
			switch (CurrentDiscountMethod)
			{
				case DiscountMethods.Deduction:
					InputDeductionAmount = this.DeductionAmount;
					break;
				case DiscountMethods.ChangePrice:
					InputNewPrice = this.DiscountedAmount;
					break;
				case DiscountMethods.DiscountRate:
					InputDiscountRate = this.DiscountRate.HasValue ? this.DiscountRate.Value : 100;
					break;
				default:
					break;
			}

			if (CurrentDiscountMethod == null)
				this.DiscountedAmount = OrderAmount;

			// Editing starts from the applied method, so a confirm with no new entry goes through
			// that method's branch again.
			_inputDiscountMethod = CurrentDiscountMethod;
			RoughDiscountAmount = DiscountedAmount;			
			RoughDiscountRate = DiscountRate.HasValue ? DiscountRate.Value : 100;

			// The preview total is handed to the wipe-zero view model, which is then selected
			// alongside this one.
			PaymentPageViewModel.WipeZeroViewModel.CaculateWipeZero(RoughDiscountAmount);
			PaymentPageViewModel.WipeZeroViewModel.Select();

			return true;
		}

		protected override bool OnUnselectOperate()
		{
			string message;
			decimal reduceAmount;

			// Each applied method is reverted in the Context with its neutral value: rate 100,
			// deduction 0, or a null requested amount. On failure the Context's message is shown
			// and all state is kept.
			switch (CurrentDiscountMethod)
			{
				case DiscountMethods.DiscountRate:
					if (!base.Context.SetOrderDiscount(100, out reduceAmount, out message))
					{
						Controller.ShowMessage(message);
						return false;
					}
					break;

				case DiscountMethods.Deduction:
					if (!base.Context.SetReductionAmount(0, out message))
					{
						Controller.ShowMessage(message);
						return false;
					}
					break;

				case DiscountMethods.ChangePrice:
					if (!base.Context.SetRequestOrderAmount(null, out message))
					{
						Controller.ShowMessage(message);
						return false;
					}
					break;
				case null:
					break;
				default:
					// An unrecognised method cannot be reverted, so the unselect fails.
					return false;
			}

			// After the Context is reverted, the applied values are cleared and DiscountedAmount
			// is reloaded as the undiscounted base.
			this.DeductionAmount = 0;
			this.DiscountRate = null;
			this.DiscountedAmount = base.Context.GetOrderDiscountBaseOnAmount();

			CurrentDiscountMethod = null;
			InputDeductionAmount = null;
			InputDiscountRate = null;
			InputNewPrice = null;

			RoughDiscountRate = 100;
			RoughDiscountAmount = DiscountedAmount;

			return true;
		}

		protected override bool OnCancelOperate()
		{
			// The wipe-zero view model is cancelled before the base cancel runs.
			PaymentPageViewModel.WipeZeroViewModel.Cancel();
			return base.OnCancelOperate();
		}

		protected override bool OnConfirmOperate()
		{
			const int FullDiscountRate = 100;
			string message = string.Empty;

			#region 输入是否合法
			// The change-reason check runs only when a method is being entered; a failure with an
			// empty message returns false without showing anything.
			if (_inputDiscountMethod != null)
			{
				if (!base.Context.CheckChangeReason(out message))
				{
					if (!string.IsNullOrEmpty(message))
					{
						this.Controller?.ShowMessage(message);
					}

					return false;
				}
			}

			// Each mode must be enabled before it can be applied, regardless of the preview.
			if (_inputDiscountMethod == DiscountMethods.DiscountRate
				&& !IsDiscountByDiscountRateEnabled)
			{
				Controller.ShowMessage(Localize("不支持打折！"));
				return false;
			}

			if (_inputDiscountMethod == DiscountMethods.Deduction
				&& !IsDiscountByDeductionAmountEnabled)
			{
				Controller.ShowMessage(Localize("不支持立减！"));
				return false;
			}

			if (_inputDiscountMethod == DiscountMethods.ChangePrice
				&& !IsDiscountByChangePriceEnabled)
			{
				Controller.ShowMessage(Localize("不支持改价！"));
				return false;
			}

			// Authorization, the fixed-price floor, the coupon prompt and the wipe-zero confirm
			// all run before anything is written to the Context; any failure stops the confirm.
			if (!CheckDiscountAuthorization())
				return false;

			if (!CheckDisableEntireDiscount(_inputDiscountMethod))
				return false;

			//在满减使用抵扣券，加价购品使用兑换券时不给使用折扣转改价
			if (CheckContinueUseThirdCoupons())
				return false;

			if (!PaymentPageViewModel.WipeZeroViewModel.Confirm())
				return false;
			#endregion

			#region 更新折扣信息
			if (_inputDiscountMethod == DiscountMethods.DiscountRate)
			{
				if (InputDiscountRate == null)
					return false;

				// A rate of 100 is no discount, so the discount is unselected and the confirm
				// reports false.
				if (InputDiscountRate == FullDiscountRate)
				{
					Unselect();
					return false;
				}

				decimal deductionAmount;
				// The Context returns the resulting deduction, e.g. OrderAmount 200 at rate 80
				// with nothing fixed gives 40 and a DiscountedAmount of 160.
				if (!base.Context.SetOrderDiscount(InputDiscountRate.Value, out deductionAmount, out message))
				{
					Controller.ShowMessage(message);
					return false;
				}

				DeductionAmount = deductionAmount;
				DiscountedAmount = OrderAmount - DeductionAmount;
				DiscountRate = InputDiscountRate;
				CurrentDiscountMethod = DiscountMethods.DiscountRate;

				return true;
			}

			if (_inputDiscountMethod == DiscountMethods.ChangePrice)
			{
				if (InputNewPrice == null)
					return false;

				if (!base.Context.SetRequestOrderAmount(InputNewPrice, out message))
				{
					Controller.ShowMessage(message);
					return false;
				}

				// The deduction is derived from the new price, e.g. OrderAmount 200 and new price
				// 170 give 30; only the rate mode stores a DiscountRate.
				DeductionAmount = OrderAmount - InputNewPrice.Value;
				DiscountedAmount = InputNewPrice.Value;
				DiscountRate = null;
				CurrentDiscountMethod = DiscountMethods.ChangePrice;

				return true;
			}

			if (_inputDiscountMethod == DiscountMethods.Deduction)
			{
				if (InputDeductionAmount == null)
					return false;

				if (!base.Context.SetReductionAmount(InputDeductionAmount.Value, out message))
				{
					Controller.ShowMessage(message);
					return false;
				}

				// The deduction is stored as entered, and DiscountedAmount is OrderAmount minus
				// it.
				DeductionAmount = InputDeductionAmount.Value;
				DiscountedAmount = OrderAmount - InputDeductionAmount.Value;
				DiscountRate = null;
				CurrentDiscountMethod = DiscountMethods.Deduction;

				return true;
			}

			// No method was entered, so nothing is applied and the confirm succeeds.
			CurrentDiscountMethod = null;

			return true;
			#endregion
		}

		/// <summary>
		/// 检查由于选了整单折扣/整单立减/整单改价而取消折扣的三方劵
		/// 当前只有满减有这样的限制(其实按底层逻辑来说这个限制也应该反过来做才比较合理，不过之前已经这样做了，为防止出现问题，暂时只改限制调整部分的bug)
		/// </summary>
		/// <returns></returns>
		private bool CheckContinueUseThirdCoupons()
		{
			// Only the FoodWholesale industry version checks coupons; returning false lets the
			// confirm continue.
			if (PosClientContext.IndustryVersion != IndustryVersion.FoodWholesale)
				return false;

			bool hasThirdPartiesControlCoupon = false;
			string couponName = string.Empty;
			// A selected coupon payment supplies the first name used in the prompt.
			var payment = PaymentPageViewModel.SelectedPayments.Where(o => o is CommonCouponPaymentViewModel).FirstOrDefault() as CommonCouponPaymentViewModel;

			if (payment != null)
			{
				couponName = payment.PaymentName;
				hasThirdPartiesControlCoupon = true; ;
			}

			// Third-party coupons already used in the coupon selector add their first promotion
			// name, joined to the payment name with "、".
			var couponSelectViewModel = PaymentPageViewModel.Discounts.Where(o => o is CouponSelectViewModel).OfType<CouponSelectViewModel>().FirstOrDefault();

			if (couponSelectViewModel != null && couponSelectViewModel.UsedThirdCoupons.Any())
			{
				string proCouponName = couponSelectViewModel.UsedThirdCoupons.FirstOrDefault()?.PromotionCoupon?.Name ?? string.Empty;

				if (string.IsNullOrEmpty(couponName))
				{
					couponName = proCouponName;
				}
				else if (!string.IsNullOrEmpty(proCouponName))
				{
					couponName = couponName + "、" + proCouponName;
				}

				hasThirdPartiesControlCoupon = true;
			}

			if (hasThirdPartiesControlCoupon)
			{
				// Returning true blocks the confirm: either the user picks Cancel, or choosing to
				// continue fails to unselect a coupon payment or to remove the used coupons.
				if (PeltaLin.UIKit.Controls.MessageBox.OKCancelShow((System.Windows.Window)null,
					string.Format(Localize("{0}不支持“整单折扣/整单立减/整单改价”。是否继续使用{1}？"), couponName, couponName),
					Localize("提示"),
					Localize("是"), 
					Localize("否")) == PeltaLin.UIKit.Controls.MessageBoxResult.Cancel)
				{
					return true;
				}
				else
				{
					if (payment != null)
					{
						foreach (var item in PaymentPageViewModel.SelectedPayments.Where(o => o is CommonCouponPaymentViewModel).ToList())
						{
							if (!item.UnselectPayment())
								return true;
						}
					}

					if (couponSelectViewModel != null && couponSelectViewModel.UsedThirdCoupons.Any())
					{
						return !couponSelectViewModel.RemoveUsedThirdCouponAndConfirm();
					}
				}
			}

			return false;
		}

		private bool CheckDiscountAuthorization()
		{
			// Member pre-order store checkout skips the authorization check.
			if (PaymentEntrance == PaymentEntrance.MemberPreOderStoreCheckout)
				return true;

			// Checks whether the cashier has the discount permission and loads their own limits: a
			// lowest allowed rate and a highest allowed discount amount.
			var cashierManageAuthorized = ObjectsContainer.GetObject<ICashierServices>().Authentication(CashierAuthKey.Discount, false);
			var cashierExt = CashierService.GetCashierExt(SecurityContext.Cashier.UId);

			// 业务员可直接打折
			var lowestDiscount = cashierExt?.LowestDiscount;
			decimal? lowestDiscountPrice = cashierExt?.LowestDiscountPrice; 
			// Both values come from the preview, e.g. OrderAmount 200 and RoughDiscountAmount 170
			// give a discount amount of 30.
			var discountAmount = this.OrderAmount - this.RoughDiscountAmount;
			var discountRate = this.RoughDiscountRate;

			if (cashierManageAuthorized)
			{
				// Within the cashier's own limits no manager is needed; a rate below
				// LowestDiscount or an amount above LowestDiscountPrice asks for manager
				// authorization, and a null limit does not restrict.
				if ((lowestDiscount.HasValue && discountRate < lowestDiscount) || (lowestDiscountPrice != null && discountAmount > lowestDiscountPrice))
				{
					// 业务员折扣不通过则弹出经理授权
					var isSuccess = false;
					// After the manager approves, meeting either of the manager's limits is
					// enough; if the manager has neither limit set, the check fails.
					RequestCashierManagerEventArgs cashierManagerEventArgs = new RequestCashierManagerEventArgs() { CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.Discount), RequestDiscountRate = discountRate, RequestDiscountAmount = discountAmount };
					new RequestCashierManagerEvent().RaiseEvent(cashierManagerEventArgs);
					if (cashierManagerEventArgs.IsSuccessed)
					{
						lowestDiscount = cashierManagerEventArgs.CashierManagerLowestDiscount;
						lowestDiscountPrice = cashierManagerEventArgs.CashierManagerLowestDiscountPrice;
						if ((lowestDiscount.HasValue && discountRate >= lowestDiscount) || (lowestDiscountPrice != null && discountAmount <= lowestDiscountPrice))
						{
							isSuccess = true;
						}
					}
					if (!isSuccess)
					{
						return false;
					}
				}
			}
			else
			{
				// 业务员没折扣权限则弹出经理授权
				var isSuccess = false;
				// A cashier without the discount permission always needs manager authorization,
				// judged by the same manager limits.
				RequestCashierManagerEventArgs cashierManagerEventArgs = new RequestCashierManagerEventArgs() { CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.Discount), RequestDiscountRate = discountRate, RequestDiscountAmount = discountAmount };
				new RequestCashierManagerEvent().RaiseEvent(cashierManagerEventArgs);
				if (cashierManagerEventArgs.IsSuccessed)
				{
					lowestDiscount = cashierManagerEventArgs.CashierManagerLowestDiscount;
					lowestDiscountPrice = cashierManagerEventArgs.CashierManagerLowestDiscountPrice;
					if ((lowestDiscount.HasValue && discountRate >= lowestDiscount) || (lowestDiscountPrice != null && discountAmount <= lowestDiscountPrice))
					{
						isSuccess = true;
					}
				}
				if (!isSuccess)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 检查禁止打折折扣
		/// </summary>
		/// <param name="discountMethod"></param>
		/// <returns></returns>
		private bool CheckDisableEntireDiscount(DiscountMethods? discountMethod)
		{
			bool result = true;
			decimal fixedPriceAmount = 0;

			// 如果折扣方式是修改价格，则只处理整单折扣禁用的商品
			if (discountMethod == DiscountMethods.ChangePrice)
			{
				// fixedPriceAmount is the Context's total of items excluded from whole-order
				// discount.
				fixedPriceAmount = base.Context.GetTotalAmountByDisableEntireDiscount();
			}
			// 如果折扣方式不是修改价格，则需要处理至不支持打折的商品
			else
			{
				fixedPriceAmount = base.Context.GetTotalAmountByDisableEntireDiscount();
			}

			// The preview total may not fall below that amount, e.g. fixed 50 with a preview of 20
			// is rejected and the message shows 50.
			if (fixedPriceAmount > 0 && this.RoughDiscountAmount < fixedPriceAmount)
			{
				Controller.ShowMessage(string.Format(Localize("Key_消费总额不能小于固价金额", "消费总额不能小于不参与折扣金额（固价商品或套餐不允许手动改价）：{0:C2}"), fixedPriceAmount));
				result = false;
			}

			return result;
		}

		#endregion	// Overrides

		#region 重置当前折扣录入框信息

		/// <summary>
		/// 重置当前折扣录入框信息
		/// </summary>
		public void ResetInputDicountInfo()
		{
			// Puts every input box back in the no-discount state: deduction 0, new price equal to
			// the reloaded OrderAmount, and rate 100.
			const int DefaultRate = 100;
			OrderAmount = base.Context.GetOrderDiscountBaseOnAmount();
			RoughDiscountAmount = OrderAmount;
			RoughDiscountRate = 100;
			decimal inputDeductionAmount = 0;
			InputDeductionAmount = inputDeductionAmount;
			InputNewPrice = OrderAmount;
			InputDiscountRate = DefaultRate;
		}



		#endregion

		/// <summary>
		/// Reloads the base amount and DeductionAmount from the Context; the applied method and the
		/// inputs are left unchanged.
		/// </summary>
		public override void RefreshDiscount()
		{
			var orderdiscount = base.Context.GetOrderDiscountBaseOnAmount();
			OrderAmount = orderdiscount;
			DeductionAmount = base.Context.OrderEntireDiscount;
		}
	}
}
