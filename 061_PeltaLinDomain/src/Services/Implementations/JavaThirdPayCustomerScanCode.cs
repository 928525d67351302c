/*
 * Runs a customer-scan-code third-party payment: DoPay sends the pay request and keeps its result,
 * GetQRCCode turns that result into the code image shown to the customer, and repeated Wait calls
 * ask the service whether the customer has paid. Cannel and DoManualCompletion can interrupt a
 * running wait through the delegate the service fills in, then take the same inner lock to settle
 * PayStatus. DoPay, Wait, Cannel and DoManualCompletion change state only under that inner lock,
 * so they never overlap. BuildTicketPayment later copies the stored request, wait and cancel
 * results into the ticket record.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.CodeEncoders;
using System;
using System.Drawing;
using System.Linq;
using static PeltaLin.LocalizeExtensions;

namespace PeltaLin.Domain.Services.Implementations
{
	public class JavaThirdPayCustomerScanCode : RecordPayment, IQRCCodePayment
	{
		/// <summary>
		/// Filled in by the third-pay service through the ref argument of the wait call; invoking
		/// it interrupts that wait.
		/// </summary>
		private Delegate cannelDelegate;
		/// <summary>
		/// Outer lock: serializes Cannel calls, and makes Wait's final status check wait until a
		/// running cancel has finished.
		/// </summary>
		private readonly object cancelEntrySyncObject = new object();
		/// <summary>
		/// Inner lock shared by DoPay, Wait, Cannel and DoManualCompletion, so that no two of them
		/// change PayStatus at the same time.
		/// </summary>
		private readonly object cancelSyncObject = new object();

		public JavaThirdPayCustomerScanCode(int payCode, string paymentName, string paymentStringId)
			: base(payCode, paymentName, paymentStringId)
		{
			// A new instance starts out waiting for payment, so the first Wait call queries the
			// service instead of returning at once.
			PayStatus = PayStatus.Paying;
		}

		/// <summary>
		/// 是否已动作过,若动作过,则进行清理时,需要先尝试取消支付
		/// </summary>
		public bool HasPayAction { get; private set; }

		/// <summary>
		/// 本地订单号
		/// </summary>
		public string LocalOrderNo { get; private set; }

		/// <summary>
		/// 支付请求id
		/// </summary>
		public long PaymentId { get; private set; }

		/// <summary>
		/// 取消支付的结果
		/// </summary>
		private UnifiedPaymentCancelResponseModel UnifiedPaymentCancelResult { get; set; }

		/// <summary>
		/// 发起支付请求的结果
		/// </summary>
		private UnifiedPaymentClientScanPosResponseModel UnifiedPaymentClientScanPosResult { get; set; }

		/// <summary>
		/// 等待用户支付的结果
		/// </summary>
		private WaitForUserPayingResponseModel WaitForUserPayingResult { get; set; }

		/// <summary>
		/// 标识有人工干预的取消操作，若存在则不自动重试
		/// </summary>
		public bool HasManualCancellation { get; private set; }

		/// <summary>
		/// 人工干预取消操作的第三方交易号
		/// </summary>
		public string ManualTransactionNo { get; private set; }

		/// <summary>
		/// 标识有人工干预的完成订单操作，若为true则跳过自动重试
		/// </summary>
		public bool HasManualCompletion { get; private set; }

		public string WebOrderNo { get; set; }
		protected override TicketPayment BuildTicketPayment()
		{
			TicketPayment ticketPayment = new TicketPayment
			{
				UId = TicketPaymentId,
				Amount = PayAmount,
				PaymentDiscountAmount = PaymentDiscountAmount,
				PayMethod = PaymentStringId,
				PayMethodCode = GetPaymentCode(),
				PayMethodName = PaymentName,
				TicketUId = CurrentContext.OrderUId,
				externalOrderNo = WaitForUserPayingResult?.externalOrderNo,
				ReceivedAmount = PayAmount,
				Change = 0.0M,
				OperateType = (int)TicketPaymentOperateType.Pay,
				PaymentId = PaymentId
			};

			// Prefers the order number from the wait result and falls back to the one from the pay
			// request when the wait has not returned one.
			if (WaitForUserPayingResult != null && !string.IsNullOrEmpty(WaitForUserPayingResult.localOrderNo))
				ticketPayment.localOrderNo = WaitForUserPayingResult.localOrderNo;
			else
				ticketPayment.localOrderNo = UnifiedPaymentClientScanPosResult?.localOrderNo;

			if (WaitForUserPayingResult != null && !string.IsNullOrEmpty(WaitForUserPayingResult.externalOrderNo))
				ticketPayment.externalOrderNo = WaitForUserPayingResult.externalOrderNo;

			if (WaitForUserPayingResult != null && WaitForUserPayingResult.discountDetail != null)
			{
				// The discount detail's amount is overwritten with the locally derived receipt
				// difference before it is split into per-product discounts.
				WaitForUserPayingResult.discountDetail.discountAmount = PaymentDiscountAmount;
				ticketPayment.discountDetails = WaitForUserPayingResult.discountDetail.GetPaymentDiscounts(CurrentContext.ProductsForPaymentPlatform).ToList();
			}

			if (WaitForUserPayingResult != null && WaitForUserPayingResult.voucherInfos != null)
				ticketPayment.ticketCashCouponPayItems = WaitForUserPayingResult.voucherInfos.Select(o => o.GetTicketCashCouponPayItem()).ToList();

			return ticketPayment;
		}

		public bool Cannel(Action<ProgressStep> checkProgressCallback)
		{
			lock (cancelEntrySyncObject)
			{
				// Interrupts a running wait so that it releases the inner lock.
				cannelDelegate?.DynamicInvoke();
				// Taken after the outer lock and after the interrupt, so Wait releases this lock
				// first; Wait only asks for the outer lock after leaving this one, which keeps the
				// two lock orders from deadlocking.
				lock (cancelSyncObject)
				{
					HasManualCancellation = true;

					#region Java方式支付取消

					bool cancelResult = false;
					string cancelMsg;
					var timeout = GetPayTimeout();
					int errorCode;
					cancelResult = JavaUnifiedPaymentCancel(timeout, out errorCode, out cancelMsg);
					if (UnifiedPaymentCancelResult != null)
					{
						// Any cancel response counts as handled: a response saying paid, or status
						// 3, turns the cancel into a payment and adopts its pay result, so
						// BuildTicketPayment records those order numbers.
						if (UnifiedPaymentCancelResult.paid || UnifiedPaymentCancelResult.payStatus == 3)
						{
							cancelMsg = LocalizeExtensions.Localize("检测到已成功支付，不能取消支付！");
							PayStatus = PayStatus.Paid;
							WaitForUserPayingResult = UnifiedPaymentCancelResult.payResult;
						}
						else
						{
							PayStatus = PayStatus.Canceled;
						}
						cannelDelegate?.DynamicInvoke();

						return true;
					}
					else if (!cancelResult && errorCode == -1)
					{
						checkProgressCallback?.Invoke(new ProgressStep
						{
							IsSuccess = cancelResult,
							Message = cancelMsg,
							MessageSource = "CannelMessage",
							Sender = this
						});
						PayStatus = PayStatus.Canceled;
						cannelDelegate?.DynamicInvoke();
						return true;
					}
					else if (!string.IsNullOrEmpty(cancelMsg) && !cancelResult)
					{
						checkProgressCallback?.Invoke(new ProgressStep
						{
							IsSuccess = cancelResult,
							Message = cancelMsg,
							MessageSource = "CannelMessage",
							Sender = this
						});
						PayStatus = PayStatus.Paying;
						return false;
					}
					else
					{
						cannelDelegate?.DynamicInvoke();
					}

					return cancelResult;
					#endregion
				}
			}
		}

		/// <summary>
		/// Forces the payment to Paid with an operator-supplied transaction number, skipping the
		/// service; a null info gives a null transaction number in the ticket remark.
		/// </summary>
		public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
		{
			// Interrupts a running wait so that it releases the lock.
			cannelDelegate?.DynamicInvoke();
			lock (cancelSyncObject)
			{
				HasManualCompletion = true;

				ManualTransactionNo = info?.TransactionNo;

				CurrentContext.AppendPaymentRemarkToTicket(string.Format("“{0}”支付操作已被强制完成，交易号：{1}", PaymentName, info?.TransactionNo));

				cannelDelegate?.DynamicInvoke();
				PayStatus = PayStatus.Paid;

				return true;
			}
		}

		public bool DoPay(Action<ProgressStep> checkProgressCallback)
		{
			string msg;
			var result = false;
			// Holding the inner lock keeps a new pay request from starting while a wait or cancel
			// is still settling the previous one.
			lock (cancelSyncObject)
			{
				try
				{
					if (CurrentContext == null)
					{
						msg = LocalizeExtensions.Localize("支付上下文为空，无法完成支付！");
					}
					else
					{
						PayStatus = PayStatus.Paying;

						#region Java方式支付请求

						var timeout = GetPayTimeout();
						result = JavaUnifiedPaymentClientScanPos(timeout, out msg, checkProgressCallback);

						#endregion
					}
				}
				catch (Exception e)
				{
					msg = string.Format(LocalizeExtensions.Localize("调用{0}支付方式时出错！信息："), PaymentName) + e.Message;
				}
			}

			// The message is reported whenever there is one, on success as well as on failure.
			if (!string.IsNullOrEmpty(msg))
			{
				checkProgressCallback?.Invoke(
					new ProgressStep
					{
						IsSuccess = result,
						Message = msg,
						MessageSource = "DoPayMessage",
						Sender = this
					});
			}

			return result;
		}

		/// <summary>
		/// Unlike DoPay, the refund takes no lock.
		/// </summary>
		public bool DoRefund(Action<ProgressStep> checkProgressCallback)
		{
			string msg;
			var result = false;
			try
			{
				if (CurrentContext == null)
				{
					msg = LocalizeExtensions.Localize("支付上下文为空，无法完成支付！");
				}
				else
				{
					result = DoRefund(out msg);
				}
			}
			catch (Exception e)
			{
				msg = string.Format(LocalizeExtensions.Localize("调用{0}支付方式时出错！信息："), PaymentName) + e.Message;
			}

			if (!string.IsNullOrEmpty(msg))
			{
				checkProgressCallback?.Invoke(
					new ProgressStep
					{
						IsSuccess = result,
						Message = msg,
						MessageSource = "DoRefundMessage",
						Sender = this
					});
			}

			return result;
		}

		public bool DoRefund(out string msg)
		{
			int timeout = GetPayTimeout();

			var thirdPayServices = ObjectsContainer.GetObject<IThirdPayServices>(false);

			// The refund is matched by payment id text, which is empty before any pay request, and
			// by WebOrderNo, for the whole PayAmount.
			return thirdPayServices.UnifiedPaymentRefund(new UnifiedPaymentRefundRequestModel()
			{
				paymentId = GetPaymentIdText(),
				webOrderNo = WebOrderNo,
				totalAmount = PayAmount
			}, timeout, out msg);
		}

		public string GetPaymentIdText()
		{
			if (PaymentId > 0)
			{
				return PaymentId.ToString();
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Returns null when no pay request has returned; otherwise draws a 200x200 image from
		/// qrCode, or from the first qrCodeDatas entry when qrCode is empty.
		/// </summary>
		public Bitmap GetQRCCode()
		{
			var webResult = UnifiedPaymentClientScanPosResult;

			if (webResult == null)
			{
				return null;
			}
			else if (!string.IsNullOrEmpty(webResult.qrCode))
			{
				return QRCodeEncoder.Current.CreateImage(webResult.qrCode, 200, 200, true);
			}
			/**
             * 支付二维码在qrCodeDatas第一个数据中
             */
			else
			{
				if (webResult.qrCodeDatas != null)
				{
					var data = webResult.qrCodeDatas.FirstOrDefault();
					if (data != null && !string.IsNullOrEmpty(data.qrCodeData))
					{
						return QRCodeEncoder.Current.CreateImage(data.qrCodeData, 200, 200, true);
					}
				}
				return null;
			}
		}

		public System.Windows.Media.Imaging.BitmapImage GetQRCCodeForWPF()
		{
			var webResult = GetQRCCode();
			if (webResult == null) return null;
			return CommonResourceManager.ConvertBitmapToBitmapImage(webResult);
		}

		#region Java方式界面调用

		private bool JavaUnifiedPaymentCancel(int timeout, out int errorCode, out string msg)
		{

			var requestModel = new UnifiedPaymentCancelRequestModel();
			requestModel.localOrderNo = LocalOrderNo;
			// The payment id is sent only when LocalOrderNo is empty.
			if (string.IsNullOrEmpty(requestModel.localOrderNo))
			{
				requestModel.paymentId = GetPaymentIdText();
			}
			requestModel.paymethodCode = GetPaymentCode().ToString();

			UnifiedPaymentCancelResponseModel result;
			IThirdPayServices thirdPayServices = ObjectsContainer.GetObject<IThirdPayServices>(false);
			var success = thirdPayServices.JavaUnifiedPaymentCancel(requestModel, timeout, out errorCode, out result, out msg);
			UnifiedPaymentCancelResult = result;

			return success;
		}

		/// <summary>
		/// The configured value is read as seconds and used only above 3: "10" gives 10000 ms,
		/// while "3", "abc" or an empty value keep the 8000 ms default.
		/// </summary>
		private int GetPayTimeout()
		{
			var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
			int timeout = 8 * 1000;
			string strPayOnlineTimeout = userConfigRepository.GetValue(UserConfigKeys.PAYONLINETIMEOUT, false);
			int payOnlineTimeout = 0;
			if (!string.IsNullOrEmpty(strPayOnlineTimeout)
				&& int.TryParse(strPayOnlineTimeout, out payOnlineTimeout))
			{
				if (payOnlineTimeout > 3)
				{
					timeout = payOnlineTimeout * 1000;
				}
			}
			return timeout;
		}

		private bool JavaUnifiedPaymentClientScanPos(int timeout, out string msg, Action<ProgressStep> checkProgressCallback)
		{
			var timeStamp = DataReportServicesFactory.DataReportService.SafeGetTickCount();
			// Each pay request gets a new PaymentId, and the earlier results are cleared so
			// GetQRCCode and Wait never use data from a previous attempt.
			PaymentId = UIdGenerator.CreateNew();

			UnifiedPaymentClientScanPosResult = null;
			WaitForUserPayingResult = null;

			var requestModel = new UnifiedPaymentClientScanPosRequestModel();
			requestModel.paymentId = PaymentId;
			requestModel.extParams = new { tel = CurrentContext?.Customer?.Tel, remark = CurrentContext?.GetRemarkWithAdditionalRemark() }; //附加参数，可能是票据备注
			requestModel.billInfo = new UnifiedPaymentOrderInfo()
			{
				orderUid = CurrentContext.OrderUId,
				orderType = CurrentContext.OrderType,
				sn = CurrentContext.GetOrderSN(),
				customerUid = CurrentContext.Customer?.UId,
				ticketUid = CurrentContext.OrderUId
			};
			requestModel.customerUid = CurrentContext.Customer?.UId;
			requestModel.paymethodCode = GetPaymentCode();
			requestModel.paymethods = new string[] { PaymentStringId };
			requestModel.totalAmount = PayAmount;
			requestModel.cashierNumber = Cashier.Current.JobNumber;
			requestModel.businessType = CurrentContext.BusinessType;
			requestModel.products = CurrentContext.ProductsForPaymentPlatform;
			requestModel.promotionComboGroupInfos = CurrentContext.PackageForPaymentPlatform;
			IThirdPayServices thirdPayServices = ObjectsContainer.GetObject<IThirdPayServices>(false);
			// Set before the service call, so it is already true when the call throws or times
			// out.
			HasPayAction = true;
			UnifiedPaymentClientScanPosResponseModel returnModel;
			var success = thirdPayServices.JavaUnifiedPaymentClientScanPos(requestModel, timeout, out returnModel, out msg);
			UnifiedPaymentClientScanPosResult = returnModel;

			return success;
		}
		private bool JavaUnifiedPaymentWaitForUserPaying(string localOrderNo, int timeout, out string msg, Action<ProgressStep> checkProgressCallback)
		{
			var requestModel = new UnifiedPaymentWaitForUserPayingRequestModel();
			requestModel.localOrderNo = localOrderNo;
			requestModel.businessType = CurrentContext.BusinessType;
			requestModel.paymethodCode = GetPaymentCode();

			IThirdPayServices thirdPayServices = ObjectsContainer.GetObject<IThirdPayServices>(false);
			WaitForUserPayingResponseModel returnModel;
			var success = thirdPayServices.JavaUnifiedPaymentWaitForUserPaying(requestModel, timeout, out returnModel, out msg, ref cannelDelegate);
			WaitForUserPayingResult = returnModel;
			// Discount is the receipt amount minus the part the third party received, e.g. 100 -
			// 95 = 5; a missing result gives 0.
			PaymentDiscountAmount = (WaitForUserPayingResult?.receiptAmount ?? 0) - (WaitForUserPayingResult?.thirdPartReceiptAmount ?? 0);
			return success;
		}

		/// <summary>
		/// Returns true once the payment is settled as Paid or Canceled and false while it is still
		/// pending; without a stored local order number it reports an error and returns false.
		/// </summary>
		public bool Wait(Action<ProgressStep> checkProgressCallback)
		{
			if (UnifiedPaymentClientScanPosResult == null || string.IsNullOrEmpty(UnifiedPaymentClientScanPosResult.localOrderNo))
			{
				checkProgressCallback?.Invoke(new ProgressStep
				{
					IsSuccess = false,
					Sender = this,
					Message = LocalizeExtensions.Localize("Key_尚未获取支付二维码", "Full", defaultText: "支付二维码获取异常！"),
					MessageSource = "WaitMessage"
				});
				return false;
			}

			#region Java方式界面调用JavaUnifiedPaymentWaitForUserPaying

			lock (cancelSyncObject)
			{
				// A cancel or manual completion already settled the status, so no further query is
				// made.
				if (PayStatus != PayStatus.Paying)
				{
					return true;
				}

				string localOrderNo = UnifiedPaymentClientScanPosResult.localOrderNo;
				var timeout = GetPayTimeout();
				string msg;

				if (JavaUnifiedPaymentWaitForUserPaying(localOrderNo, timeout, out msg, checkProgressCallback))
				{
					if (WaitForUserPayingResult != null && WaitForUserPayingResult.payStatus == 3)
					{
						PayStatus = PayStatus.Paid;
						return true;
					}
					else if (WaitForUserPayingResult != null 
						&& WaitForUserPayingResult.payStatus != 2)
					{
						if (WaitForUserPayingResult.payStatus!=8)
						{
							checkProgressCallback?.Invoke(new ProgressStep
							{
								IsSuccess = false,
								Sender = this,
								Message = string.Format(LocalizeExtensions.Localize("Key_支付失败状态代码", "Full", defaultText: "支付失败！错误代码：{0}"), (WaitForUserPayingResult?.payStatus.ToString() ?? "未知状态")),
								MessageSource = "WaitMessage"
							});
						}

						PayStatus = PayStatus.Canceled;
						return true;
					}
					else
					{
						PayStatus = PayStatus.Paying;
						return false;
					}
				}
				else
				{
					PayStatus = PayStatus.Paying;
				}
			}
			#endregion

			// After a failed query, a Cannel that was waiting for the inner lock may have settled
			// the status; this lock waits for it to finish before reading it.
			lock (cancelEntrySyncObject)
			{
				if (PayStatus == PayStatus.Canceled || PayStatus == PayStatus.Paid) return true;
				return false;
			}
		}

		/// <summary>
		/// Lets the same instance start a new payment: back to Paying, with no pay action recorded,
		/// so a later cleanup does not try to cancel it.
		/// </summary>
		public void ResetPayStatus()
		{
			PayStatus = PayStatus.Paying;
			HasPayAction = false;
		}
		#endregion
	}
}
