/*
 * Pays part of an order with one or more coupons through the coupon service obtained as
 * ICommonCouponServices from ObjectsContainer. SetUsedCoupons stores the coupons and calls
 * ValiateCoupon, which sends a BeforeConsume request, caches the responses and returns the summed
 * deal value; Caculate then uses that cached amount as PayAmount. OnPreparePaymentProcess picks
 * the batch id and resets the pay-action flag before DoPay, which consumes the coupons under that
 * batch and copies the returned coupon data onto UsedCoupons. GetPaymentDiscounts turns that data
 * into discounts and cash-coupon items, and it must run before BuildTicketPayments, whose records
 * carry those items. Cannel and DoRefund undo the consume by the same batch id through CancelV2.
 */
namespace PeltaLin.PaymentModule.Implementations
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	using PeltaLin.Domain.Objects;
	using PeltaLin.Domain.Services;
	using PeltaLin.Infrastructure;
	using PeltaLin.Infrastructure.Data;
	using PeltaLin.Infrastructure.Data.Log;

	/// <summary>
	/// 通用券支付
	/// </summary>
	public partial class CommonCouponPayment : RecordPayment, ICouponCallable, ICouponPayment, INotifyPaymentProcessStateChanged
	{
		/// <summary>
		/// Backing list of UsedCoupons. DoPay and Consume replace each matching coupon's
		/// CommonCouponItem with the consume response data, and GetPaymentDiscounts and
		/// BuildTicketPayments read it from there.
		/// </summary>
		private List<CommonCoupon> usedCoupons;
		/// <summary>
		/// Rebuilt on every GetPaymentDiscounts call; BuildTicketPayment attaches this same list
		/// reference to every record it builds.
		/// </summary>
		private List<TicketAddRequestModel.TicketCashCouponPayItem> _ticketCashCouponPayItems;

		/// <summary>
		/// Deal value rounded to 2 decimals by SetUsedCoupons; Caculate copies it into PayAmount
		/// when not doing a full check, and GetActualPayAmount returns it.
		/// </summary>
		private decimal _couponsAmount;

		/// <summary>
		/// True once DoPay has sent a consume request (set before the call, so it stays true if the
		/// call fails), or when OnPreparePaymentProcess finds the coupons already fast-consumed;
		/// when it is false, Cannel skips the remote cancel.
		/// </summary>
		private bool _hasPayAction = false;

		/// <summary>
		/// Last BeforeConsume response list from ValiateCoupon; CheckAmountIsOverflow reads it to
		/// describe each coupon's overflow.
		/// </summary>
		private IEnumerable<CommonCouponConsumeApiResponseDTO> _beforeConsumeResponse;

		/// <summary>
		/// Consume details keyed by coupon code, filled by DoPay and cleared at its start and in
		/// ResetPayStatus. A code with more than one detail yields one cash-coupon item per detail.
		/// </summary>
		private Dictionary<string, List<CouponDetail>> _couponDetailLists = new Dictionary<string, List<CouponDetail>>();

		public CommonCouponPayment(int payCode, string paymentName, string paymentStringId)
			: base(payCode, paymentName, paymentStringId)
		{
		}

		/// <summary>
		/// Set from the first successful consume response that carries a non-empty localOrderNo;
		/// BuildTicketPayments overwrites it per group when coupons span more than one order
		/// number.
		/// </summary>
		public string LocalOrderNo { get; private set; }

		public List<CommonCoupon> UsedCoupons
		{
			get
			{
				return this.usedCoupons;
			}
			set
			{
				this.usedCoupons = value;
			}
		}

		#region ICouponCallable 成员

		/// <summary>
		/// 设置已使用的优惠券。
		/// </summary>
		/// <param name="coupons"></param>
		/// <param name="couponsAmount"></param>
		/// <param name="msg"></param>
		/// <returns></returns>
		public bool SetUsedCoupons(IEnumerable<CommonCoupon> coupons, out decimal couponsAmount, out string msg)
		{
			couponsAmount = 0.00M;
			msg = string.Empty;
			// A null list is treated as empty, so the method still stores an empty UsedCoupons.
			if (coupons == null)
			{
				coupons = new List<CommonCoupon>();
			}
			if (!coupons.Any())
			{
				this._couponsAmount = couponsAmount;
			}
			this.UsedCoupons = coupons.ToList();
			decimal overFlowAmount = 0.00M;
			decimal dealValue = 0.00M;
			if (!this.ValiateCoupon(out msg, out overFlowAmount, out dealValue))
			{
				return false;
			}

			// Rounding is away from zero: a deal value of 12.345 becomes 12.35, while 12.344
			// becomes 12.34.
			couponsAmount = Math.Round(dealValue, 2, MidpointRounding.AwayFromZero);
			this._couponsAmount = couponsAmount; //缓存核销的券金额
			return true;
		}

		#endregion ICouponCallable 成员

		/// <summary>
		/// 因一个支付方式下可能会存在多张券，需拆分为多次支付
		/// </summary>
		/// <returns></returns>
		public override IEnumerable<TicketPayment> BuildTicketPayments()
		{
			var ticketPayments = new List<TicketPayment>();

			// With only one group, including the case where every coupon has a null LocalOrderNo,
			// the loop runs once and the record uses the current PayAmount and LocalOrderNo
			// unchanged.
			var group = usedCoupons.GroupBy(o => o.LocalOrderNo).ToList();
			var totalPayAmount = PayAmount;
			var dealAmount = totalPayAmount;
			// Each pass overwrites PayAmount and LocalOrderNo before BuildTicketPayment reads
			// them, so this order must be kept. Each group is offered the deal value of its own
			// coupons, limited by what dealAmount still holds.
			foreach (var item in group)
			{
				if (group.Count > 1)
				{
					// Example: PayAmount 30 with two groups whose deal values are 20 and 15. The
					// first group gets 20, leaving dealAmount 10. For the second group 10 > 15 is
					// false, so it gets 10 and dealAmount drops to 0.
					var payAmount = Math.Round(item.Sum(o => o.CommonCouponItem?.dealValue ?? 0.00M), 2, MidpointRounding.AwayFromZero);
					if (dealAmount > payAmount)
					{
						this.PayAmount = payAmount;
					}
					else
					{
						this.PayAmount = dealAmount;
					}
					if (this.PayAmount < 0.00M)
					{
						totalPayAmount = 0.00M;
					}
					dealAmount = dealAmount - this.PayAmount;
					LocalOrderNo = item.Key;
				}

				ticketPayments.Add(this.BuildTicketPayment());
			}
			// When there was more than one group, PayAmount and LocalOrderNo are left holding the
			// last group's values, not the original total.
			return ticketPayments;
		}

		public override List<TicketPaymentDiscount> GetPaymentDiscounts()
		{
			// Starts from the base class's discounts and appends the coupon discounts to that
			// list.
			var result = base.GetPaymentDiscounts();

			//添加支付优惠
			decimal paymentDiscountAmount = 0.00M;

			// A fresh list on each call keeps repeated calls from piling up duplicate cash-coupon
			// items.
			this._ticketCashCouponPayItems = new List<TicketAddRequestModel.TicketCashCouponPayItem>();
			foreach (var item in this.UsedCoupons)
			{
				// Coupons without service data add neither a discount nor a cash-coupon item.
				if (item == null || item.CommonCouponItem == null)
				{
					continue;
				}

				// A discount is added only when both a non-zero amount and a discount type are
				// present. Its couponBusiAmount is discount plus book amount, for example 5 + 20 =
				// 25.
				if (item.CommonCouponItem.discountAmount != 0.00M
				    && !string.IsNullOrEmpty(item.CommonCouponItem.discountType))
				{
					//优惠券
					var tmpDiscount = new PaymentDiscount
					                              {
																			type = item.CommonCouponItem.type,
																		discountType = item.CommonCouponItem.discountType,
					                              	discountAmount = item.CommonCouponItem.discountAmount,
					                              	discountInfo = item.CommonCouponItem.DiscountInfo,
					                              	DiscountProducts = item.CommonCouponItem.DiscountInfoList,
					                              	discountName = this.PaymentName,
					                              	discountGroupName = item.CommonCouponItem.couponGroupName,
					                              	discountTimes = item.Quantity,
																			couponBusiAmount = item.CommonCouponItem.discountAmount + item.CommonCouponItem.bookAmount
					                              };
					// The PaymentDiscount is expanded into entries against the context's
					// payment-platform product list.
					result.AddRange(tmpDiscount.GetPaymentDiscounts(this.CurrentContext.ProductsForPaymentPlatform).ToList());
					// The running total becomes PaymentDiscountAmount after the loop.
					paymentDiscountAmount += item.CommonCouponItem.discountAmount;
				}

				// Only codes with two or more consume details are split. Each item takes the
				// detail's own code and repeats the coupon-level amounts; zero or one detail falls
				// through to a single item with the coupon's code.
				if (this._couponDetailLists.ContainsKey(item.CouponCode) &&
				    this._couponDetailLists[item.CouponCode].Count > 1)
				{
					foreach (var couponDetail in this._couponDetailLists[item.CouponCode])
					{
						var tmpTicketCouponPay = new TicketAddRequestModel.TicketCashCouponPayItem
						                         {
						                         	cashCouponAmount = item.CommonCouponItem.totalAmount,
						                         	cashCouponUseAmount = item.CommonCouponItem.dealValue,
						                         	cashCouponUnUseAmount = item.CommonCouponItem.overFlowAmount,
																		 cashCouponName = item.CommonCouponItem.couponName,
																		 cashCouponGroupName = item.CommonCouponItem.couponGroupName,
						                         	cashCouponCode = couponDetail.couponCode,
																		 cashCouponCodeSellPrice = item.CommonCouponItem.actualBuyPrice
						                         };
						this._ticketCashCouponPayItems.Add(tmpTicketCouponPay);
					}
				}
				else
				{
					var tmpTicketCouponPay = new TicketAddRequestModel.TicketCashCouponPayItem
					                         {
					                         	cashCouponAmount = item.CommonCouponItem.totalAmount,
					                         	cashCouponUseAmount = item.CommonCouponItem.dealValue,
					                         	cashCouponUnUseAmount = item.CommonCouponItem.overFlowAmount,
																 cashCouponName = item.CommonCouponItem.couponName,
																 cashCouponGroupName = item.CommonCouponItem.couponGroupName,
					                         	cashCouponCode = item.CommonCouponItem.couponCode,
																 cashCouponCodeSellPrice = item.CommonCouponItem.actualBuyPrice
					                         };
					this._ticketCashCouponPayItems.Add(tmpTicketCouponPay);
				}
			}

			//合并支付优惠
			this.PaymentDiscountAmount = paymentDiscountAmount;
			return result;
		}

		/// <summary>
		/// 生成支付记录
		/// </summary>
		/// <returns></returns>
		protected override TicketPayment BuildTicketPayment()
		{
			// Adds this payment's order number, the cash-coupon items from GetPaymentDiscounts and
			// the current PayAmount, which BuildTicketPayments may have set to one group's share.
			var item = base.BuildTicketPayment();
			item.localOrderNo = this.LocalOrderNo;
			item.ticketCashCouponPayItems = this._ticketCashCouponPayItems;
			item.ReceivedAmount = PayAmount;
			return item;
		}

		/// <summary>
		/// 撤销已核销的券
		/// </summary>
		/// <param name="checkProgressCallback"></param>
		/// <returns></returns>
		public bool Cannel(Action<ProgressStep> checkProgressCallback)
		{
			string msg = string.Empty;
			// If no consume was ever sent, there is nothing to undo remotely, so the payment is
			// only marked canceled.
			if (!this._hasPayAction)
			{
				this.PayStatus = PayStatus.Canceled;
				return true;
			}

			// Cancels the whole batch that DoPay consumed, identified by _payBatchUid and the
			// payment code.
			bool flag = ObjectsContainer.GetObject<ICommonCouponServices>().CancelV2(new CommonCouponCancelRequestModel
			{
				combineBatchUid = this._payBatchUid,
				payMethodCode = paymentCode.ToString()
			}, out msg);

			if (!flag)
			{
				// Falls back to a localized failure text when the service gives no message.
				msg = string.IsNullOrEmpty(msg) ? LocalizeExtensions.Localize("券撤销失败！", "PeltaLin.PaymentModule") : msg;
				this.PayStatus = PayStatus.Error;
			}
			else
			{
				this.PayStatus = PayStatus.Canceled;
			}

			if (checkProgressCallback != null)
			{
				// The callback is invoked on success too; the message is then whatever the service
				// returned, possibly empty.
				checkProgressCallback(new ProgressStep
				{
					Message = msg, MessageSource = "CannelMessage"
				});
			}
			return flag;
		}

		public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
		{
			// Always refuses and returns false; the callback, if given, gets the localized reason.
			if (checkProgressCallback != null)
			{
				checkProgressCallback(new ProgressStep
				{
					Message = LocalizeExtensions.Localize("券已发起核销无法强制完成！", "PeltaLin.PaymentModule"), MessageSource = "DoManualCompletionMessage"
				});
			}
			return false;
		}

		private ConsumeCouponOrderInfo GetConsumeCouponOrder()
		{
			// Gathers the order number, the receivable and payable amounts, the products and the
			// packages from the calculate context; this is sent with both BeforeConsume and
			// consume requests.
			var objPaCaculateContext = this.CurrentContext as PaymentCaculateContext;

			var consumeOrderInfo = new ConsumeCouponOrderInfo()
				{
					orderNumber = objPaCaculateContext.GetOrderSN(),
					shouldReceivedMoney = objPaCaculateContext.OrderAmount,
					actualReceivedMoney = objPaCaculateContext.PayableAmount,
					productList = objPaCaculateContext.ProductsForPaymentPlatform,
					promotionComboGroupInfos = objPaCaculateContext.PackageForPaymentPlatform,
				};

			return consumeOrderInfo;
		}

		/// <summary>
		/// 是否已经发起支付
		/// </summary>
		public bool HasPayAction
		{
			get { return _hasPayAction; }
		}

		public virtual bool DoPay(Action<ProgressStep> checkProgressCallback)
		{
			// Nothing to consume counts as success and leaves PayStatus unchanged.
			if (UsedCoupons == null || UsedCoupons.Count == 0)
			{
				return true;//不发起使用
			}

			// Fast-consumed coupons are marked Paid with no service call.
			if (this.IsFastConsumePaid)
			{//已经快速核销
				this.PayStatus = PayStatus.Paid;
				return true;
			}

			ICommonCouponServices service = ObjectsContainer.GetObject<ICommonCouponServices>();
			var request = new CommonCouponConsumeRequestModel()
			              	{
												payMethodCode = this.GetPaymentCode().ToString()
											};
			// The same batch id is later passed to CancelV2 by Cannel and DoRefund.
			request.combineBatchUid = this._payBatchUid;
			request.couponInfoList = new List<CouponInfo>();
			foreach (var coupon in UsedCoupons)
			{
				// Coupons with a blank code or a quantity of zero or less are left out of the
				// request.
				if (string.IsNullOrEmpty(coupon.CouponCode) || coupon.Quantity <= 0)
				{
					continue;
				}
				request.couponInfoList.Add(new CouponInfo()
				                           	{
				                           		couponCode = coupon.CouponCode,
				                           		count = coupon.Quantity,
																 couponOrderNo = coupon.CouponOrderNo
				                           	});
			}
			request.consumeCouponOrderInfo = this.GetConsumeCouponOrder();

			string msg = string.Empty;
			// Marked before the call so that a later cancel still goes to the service if this call
			// fails or times out.
			this._hasPayAction = true; //发起支付

			// Cleared so that details from an earlier attempt don't survive into this one.
			this._couponDetailLists.Clear();

			var list = service.ConsumeV2(request, out msg);
			if (list != null && list.Count() > 0)
			{
				string localOrderNo = null;
				var flag = false;
				foreach (var item in list)
				{
					if (item.Status == ResponseStatus.Success)
					{
						if (string.IsNullOrEmpty(localOrderNo))
						{
							LocalOrderNo = localOrderNo = item?.result?.localOrderNo;
						}

						if (item.result.prepareCouponResponseDTOs != null)
						{
							foreach (var json in item.result.prepareCouponResponseDTOs)
							{
								//读取券的消费明细
								if (this._couponDetailLists.ContainsKey(json.couponCode))
								{
									this._couponDetailLists[json.couponCode] = json.couponDetailList ?? new List<CouponDetail>();
								}
								else
								{
									this._couponDetailLists.Add(json.couponCode,
									                            json.couponDetailList ?? new List<CouponDetail>());
								}

								// The first coupon with a matching code takes the DTO, so
								// discounts and cash-coupon items are later built from the
								// consumed figures.
								var coupon = UsedCoupons.FirstOrDefault(o => o.CouponCode == json.couponCode);
								if (coupon != null)
								{
									coupon.CommonCouponItem = json;
								}
							}
						}
					}
					else
					{
						// One failed response fails the whole call, although data from the
						// successful responses has already been applied to the coupons.
						flag = true;
						msg += Environment.NewLine + item.GetMessage();
					}
				}

				if (flag)
				{
					if (checkProgressCallback != null)
					{
						checkProgressCallback(new ProgressStep
						                      	{
						                      		IsSuccess = false,
						                      		Message = LocalizeExtensions.Localize("核销券失败！", "PeltaLin.PaymentModule") + msg,
						                      		MessageSource = "DoPayMessage"
						                      	});
					}

					LoggerFactory.GetLogger().InfoAsync(string.Format("核销券失败！OrderNO:{0}", CurrentContext?.GetOrderSN()));

					this.PayStatus = PayStatus.Error;
					return false;
				}
			}
			else
			{
				// A null or empty response is reported as a network timeout.
				if (checkProgressCallback != null)
				{
					checkProgressCallback(new ProgressStep
					                      	{
					                      		IsSuccess = false,
					                      		Message = LocalizeExtensions.Localize("网络超时，核销券失败！", "PeltaLin.PaymentModule"),
					                      		MessageSource = "DoPayMessage"
					                      	});
				}

				LoggerFactory.GetLogger().InfoAsync(string.Format("网络超时，核销券失败！OrderNO:{0}", CurrentContext?.GetOrderSN()));

				this.PayStatus = PayStatus.Error;
				return false;
			}


			this.PayStatus = PayStatus.Paid;
			return true;
		}

		public bool DoRefund(out string msg)
		{
			// Unlike Cannel, this always calls the service, whatever _hasPayAction says; on
			// success the status becomes Refunded.
			bool flag = ObjectsContainer.GetObject<ICommonCouponServices>().CancelV2(new CommonCouponCancelRequestModel
			{
				combineBatchUid = this._payBatchUid,
				payMethodCode = paymentCode.ToString()
			}, out msg);

			if (!flag)
			{
				msg = string.IsNullOrEmpty(msg) ? LocalizeExtensions.Localize("券撤销失败！", "PeltaLin.PaymentModule") : msg;
				this.PayStatus = PayStatus.Error;
				return flag;
			}

			this.PayStatus = PayStatus.Refunded;
			return flag;
		}

		/// <summary>
		/// 通用券支付取消退款
		/// </summary>
		public override bool DoRefund(Action<ProgressStep> checkProgressCallback)
		{
			string msg;
			bool result = false;
			try
			{
				// An exception becomes a message and a false result instead of propagating.
				result = DoRefund(out msg);
			}
			catch (Exception ex)
			{
				msg = string.Format(LocalizeExtensions.Localize("调用{0}支付方式时出错！信息：", "PeltaLin.PaymentModule"), this.PaymentName) + ex.Message;
			}

			// The callback is invoked only when there is a message to report.
			if (!string.IsNullOrEmpty(msg) && checkProgressCallback != null)
			{
				checkProgressCallback(new ProgressStep
				                      	{
				                      		IsSuccess = result,
				                      		Message = msg,
				                      		MessageSource = "DoRefundMessage",
				                      		Sender = this,
				                      	});
			}

			return result;
		}

		/// <summary>
		/// 查询券
		/// </summary>
		/// <param name="inputCode"></param>
		/// <param name="msg"></param>
		/// <returns></returns>
		public virtual CommonCouponItem QueryCoupon(string inputCode, out string msg)
		{
			// Asks the service to prepare one coupon code against the current order. The order
			// amount and number are null when the context is not a PaymentCaculateContext.
			return ObjectsContainer.GetObject<ICommonCouponServices>().Prepare(
				new CommonCouponPrepareRequestModel()
				{
					couponCode = inputCode,
					payMethodCode = this.GetPaymentCode().ToString(),
					orderAmount = (this.CurrentContext as PaymentCaculateContext)?.GetOrderAmount(),
					orderNo = (this.CurrentContext as PaymentCaculateContext)?.GetOrderSN(),
					paymentProducts = this.CurrentContext.ProductsForPaymentPlatform,
					promotionComboGroupInfos = this.CurrentContext.PackageForPaymentPlatform,
				}, out msg);
		}

		public bool? CheckAmountIsOverflow(out string overflowAmountInfo)
		{
			var msg = string.Empty;
			var overFlowAmount = 0.00M;
			var dealValue = 0.00M;
			var overflowAmountInfos = new StringBuilder();
			// Returns null when validation fails; otherwise true when the total overflow is above
			// zero.
			if (!ValiateCoupon(out msg, out overFlowAmount, out dealValue))
			{
				overflowAmountInfo = string.Empty;
				return null;
			}

			// On the fast-consume and empty paths ValiateCoupon doesn't refresh this cache, so the
			// text then comes from whatever response was cached before.
			if (this._beforeConsumeResponse != null)
			{
				foreach (var item in this._beforeConsumeResponse)
				{
					if (item.Status != ResponseStatus.Success ||
					    item.result == null ||
					    item.result.prepareCouponResponseDTOs == null ||
					    item.result.prepareCouponResponseDTOs.Count <= 0)
					{
						continue;
					}

					foreach (var couponResult in item.result.prepareCouponResponseDTOs)
					{
						if (couponResult.overFlowAmount <= 0.00M) continue;

						var couponName = couponResult.couponName;
						if (string.IsNullOrEmpty(couponName))
						{
							// Example: a coupon with face value 50 and overflow 8 adds one line
							// naming both figures, prefixed with the coupon name when there is
							// one.
							overflowAmountInfos.AppendLine(string.Format("券面值为{0},会产生{1}元的溢收金额。", couponResult.totalAmount, couponResult.overFlowAmount));
						}
						else
						{
							overflowAmountInfos.AppendLine(string.Format("{0}：券面值为{1},会产生{2}元的溢收金额。", couponName, couponResult.totalAmount, couponResult.overFlowAmount));
						}
					}
				}
			}
			overflowAmountInfo = overflowAmountInfos.ToString();
			return overFlowAmount > 0.00M;
		}

		/// <summary>
		/// 检查券是否可以享受优惠
		/// </summary>
		/// <param name="msg"></param>
		/// <returns></returns>
		public virtual bool ValiateCoupon(out string msg, out decimal overFlowAmount, out decimal dealValue)
		{
			msg = "";
			overFlowAmount = 0.00M;
			dealValue = 0.00M;
			// Paying without coupons is allowed, with zero amounts.
			if (UsedCoupons == null || UsedCoupons.Count == 0)
			{
				return true;//允许不使用券支付
			}

			if (this.IsFastConsumePaid)
			{
				// Fast-consumed coupons are totalled from their stored CommonCouponItem data,
				// without a service call.
				var couponsList = this.UsedCoupons.Select(o => o.CommonCouponItem).ToList();

				dealValue = 0.00M;
				overFlowAmount = 0.00M;
				foreach (var itemc in couponsList)
				{
					dealValue = dealValue + itemc.dealValue;
					overFlowAmount = overFlowAmount + itemc.overFlowAmount;
				}
				msg = string.Empty;
				return true;
			}
			ICommonCouponServices service = ObjectsContainer.GetObject<ICommonCouponServices>();
			// Unlike DoPay, this request carries no batch id.
			CommonCouponConsumeRequestModel request = new CommonCouponConsumeRequestModel()
			                                          	{
																																	payMethodCode = this.GetPaymentCode().ToString()
																																};
			request.couponInfoList = new List<CouponInfo>();
			foreach (var coupon in UsedCoupons)
			{
				if (string.IsNullOrEmpty(coupon.CouponCode) || coupon.Quantity <= 0)
				{
					continue;
				}
				request.couponInfoList.Add(new CouponInfo()
				                           	{
				                           		couponCode = coupon.CouponCode,
				                           		count = coupon.Quantity,
																 couponOrderNo = coupon.CouponOrderNo
				                           	});
			}
			//增加订单业务数据
			request.consumeCouponOrderInfo = this.GetConsumeCouponOrder();
			var list = service.BeforeConsume(request);
			this._beforeConsumeResponse = list;
			if (list != null && list.Count() > 0)
			{
				bool value = true;
				foreach (var item in list)
				{
					if (item.Status == ResponseStatus.Success)
					{
						if (item.result != null && item.result.prepareCouponResponseDTOs != null && item.result.prepareCouponResponseDTOs.Count > 0)
						{
							// Sums over all successful responses. For example, DTOs with deal
							// values 10 and 15.5 and overflows 0 and 4.5 give a dealValue of 25.5
							// and an overFlowAmount of 4.5.
							dealValue += item.result.prepareCouponResponseDTOs.Sum(T => T.dealValue);
							overFlowAmount += item.result.prepareCouponResponseDTOs.Sum(T => T.overFlowAmount);
						}
					}
					else
					{
						// Any failed response makes the result false, but amounts from the
						// successful ones are still returned.
						value = false;
						msg += Environment.NewLine + item.GetMessage();
					}
				}
				return value;
			}
			// A null or empty response returns false with an empty message.
			return false;
		}

		/// <summary>
		/// 直接核销指定的券
		/// </summary>
		/// <param name="usedCoupons"></param>
		/// <param name="msg"></param>
		/// <returns></returns>
		public virtual bool Consume(List<CommonCoupon> usedCoupons, out string msg)
		{
			if (usedCoupons == null || !usedCoupons.Any())
			{
				msg = LocalizeExtensions.Localize("未设置支付券！", "PeltaLin.PaymentModule");
				return false;//不发起使用
			}

			ICommonCouponServices service = ObjectsContainer.GetObject<ICommonCouponServices>();
			CommonCouponConsumeRequestModel request = new CommonCouponConsumeRequestModel()
			{
				payMethodCode = GetPaymentCode().ToString()
			};
			request.couponInfoList = new List<CouponInfo>();
			foreach (var coupon in usedCoupons)
			{
				if (string.IsNullOrEmpty(coupon.CouponCode) || coupon.Quantity <= 0)
				{
					continue;
				}
				request.couponInfoList.Add(new CouponInfo()
				{
					couponCode = coupon.CouponCode,
					count = coupon.Quantity,
					couponOrderNo = coupon.CouponOrderNo
				});
			}

			// Each call gets its own new batch id, not _payBatchUid, so Cannel and DoRefund don't
			// refer to this batch.
			request.combineBatchUid = UIdGenerator.CreateNew();
			//增加订单业务数据
			request.consumeCouponOrderInfo = this.GetConsumeCouponOrder();
			var list = service.ConsumeV2(request, out msg);
			if (list != null && list.Count() > 0)
			{
				string localOrderNo = null;
				var errors = false;

				foreach (var item in list)
				{
					if (item.Status == ResponseStatus.Success)
					{
						if (string.IsNullOrEmpty(localOrderNo))
						{
							LocalOrderNo = localOrderNo = item?.result?.localOrderNo;
						}

						if (item.result.prepareCouponResponseDTOs != null)
						{
							foreach (var json in item.result.prepareCouponResponseDTOs)
							{
								// Matches against the UsedCoupons property, not the usedCoupons
								// parameter, and also stamps the local order number onto the
								// matched DTO.
								var coupon = UsedCoupons.FirstOrDefault(o => o.CouponCode == json.couponCode);
								if (coupon != null)
								{
									coupon.CommonCouponItem = json;
									json.LocalOrderNo = localOrderNo;
								}
							}
						}
					}
					else
					{
						errors = true;
						msg += Environment.NewLine + item.GetMessage();
					}
				}

				if (errors)
				{
					return false;
				}
			}
			else
			{
				// A null or empty response gives false with whatever message the service set.
				return false;
			}
			return true;
		}

		public override void ResetPayStatus()
		{
			// Resets only the status and the consume details; the coupons, the cached amount and
			// the pay-action flag are kept.
			this.PayStatus = default(PayStatus);
			this._couponDetailLists.Clear();
		}

		protected CommonCouponItem lastCouponItem { get; set; }

		public virtual bool SetScanCode(string code, out string msg)
		{
			// Keeps the last queried item for GetLastQueryCouponItem; true only when the service
			// returned one.
			lastCouponItem = QueryCoupon(code, out msg);
			return lastCouponItem != null;
		}

		public CommonCouponItem GetLastQueryCouponItem()
		{
			return lastCouponItem;
		}

		public bool HasCanUseCoupon()
		{
			return UsedCoupons != null && UsedCoupons.Any();
		}

		public void ResetCoupon()
		{
			// Clears the list in place; _couponsAmount keeps its value until SetUsedCoupons runs
			// again.
			if (UsedCoupons != null)
			{
				UsedCoupons.Clear();
			}
		}


		#region IPayment 成员

		/// <summary>
		/// 计算
		/// </summary>
		/// <param name="context"></param>
		/// <param name="msg"></param>
		/// <returns></returns>
		public override bool Caculate(PaymentCaculateContext context, out string msg)
		{
			context.ErrorCode = PaymentErrorCode.Normal;
			CurrentContext = context;

			msg = "";

			// Absolute values are taken so that negative amounts are compared by magnitude.
			var orderAmount = Math.Abs(context.PayableAmount);
			var paid = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
			var requestAmount = Math.Abs(context.RequestPayAmount);

			if (context.FullCheck)
			{
				// The remainder must match exactly: for example, payable 100 with 70 paid by other
				// methods requires PayAmount to be 30.
				if (orderAmount - paid != PayAmount)
				{
					msg = LocalizeExtensions.Localize("支付金额与券抵扣的金额不一致，请检查！", "PeltaLin.PaymentModule");
					return false;
				}
			}
			else
			{
				// Outside a full check, PayAmount and BookAmount come from the cached coupon
				// amount, and the requested amount must equal it exactly.
				this.PayAmount = _couponsAmount;
				this.BookAmount = this.PayAmount;
				if (requestAmount != this.PayAmount)
				{
					msg = LocalizeExtensions.Localize("请求支付的金额与券抵扣的金额不一致，请检查！", "PeltaLin.PaymentModule");
					return false;
				}
			}

			return true;
		}

		public override bool AllowAutoCalculate => false;

	  /// <summary>
	  /// Returns the cached coupon amount whatever the context holds.
	  /// </summary>
	  public override decimal GetActualPayAmount(PaymentCaculateContext context) => _couponsAmount;

		public bool IsCoupouOrderItemsChanged()
		{
			return false;
		}

		/// <summary>
		/// Settable only by this class or derived classes; when true, DoPay and ValiateCoupon skip
		/// the coupon service.
		/// </summary>
		public bool IsFastConsumePaid { get; protected set; }


		/// <summary>
		/// Given a new id at construction and again before each payment process, unless the coupons
		/// are already fast-consumed.
		/// </summary>
		private long _payBatchUid = UIdGenerator.CreateNew();

		void INotifyPaymentProcessStateChanged.OnPreparePaymentProcess()
		{
			// Fast-consumed coupons keep their batch id and count as paid, so that Cannel goes to
			// the service.
			if (this.IsFastConsumePaid)
			{
				this._hasPayAction = true;
				return;
			}
			// A new batch per attempt keeps a retried DoPay apart from the previous consume.
			this._payBatchUid = UIdGenerator.CreateNew();
			this._hasPayAction = false;
		}
		#endregion
	}
}
