/*
 * Models one row of a debt repayment history list and runs the flow that cancels that repayment.
 * The constructor copies display values from a DebtOrderRefundBo and keeps the object for the
 * cancel steps. CancelCommand runs four steps in a fixed order, and each one can stop the flow: a
 * cashier permission check, a day-limit check, a confirmation dialog, and then the cancel itself.
 * For UnionPay payments the device transaction is reversed before the server is asked to cancel
 * the refund, and the parent list is searched again only after the server reports success.
 */
using System;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.TicketChargeModule.Views;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch;
using PosTouch.DAL;
using MessageBoxButton = PeltaLin.UIKit.Controls.MessageBoxButton;

namespace PeltaLin.TicketChargeModule.ViewModels
{
	public class RepayHistoryItemViewModel : Bindable
	{
		/// <summary>
		/// Owner for every message box and for the confirmation dialog this row opens.
		/// </summary>
		public WindowEx RepayHistoryWindow;


		public RepayHistoryViewModel ParentViewModel { get; set; }

		private string _refundDateTime;

		private decimal _refundAmount;

		private decimal _paidAmount;

		private string _refundPayMethod;

		private bool _isCancel;

		/// <summary>
		/// Kept after construction because the cancel steps read fields the row does not display,
		/// such as source, refundPayMethodCode, payDeviceResult and refundAmount.
		/// </summary>
		private DebtOrderRefundBo debtOrderRefund { get; set; }

		public long DebtOrderRefundUid { get; set; }

		public RepayHistoryItemViewModel(DebtOrderRefundBo debtOrderRefundBo, WindowEx windowEx, RepayHistoryViewModel repayHistoryViewModel)
		{
			try
			{
				RepayHistoryWindow = windowEx;
				ParentViewModel = repayHistoryViewModel;
				debtOrderRefund = debtOrderRefundBo;
				// Only the displayed text becomes "--"; the time-limit check still parses the raw
				// sysCreateTime.
				RefundDateTime = (string.IsNullOrEmpty(debtOrderRefundBo.sysCreateTime) ? "--" : debtOrderRefundBo.sysCreateTime);
				RefundAmount = debtOrderRefundBo.refundBalance;
				PaidAmount = debtOrderRefundBo.balance;
				RefundPayMethod = debtOrderRefundBo.refundPayMethod;
				IsCancel = debtOrderRefundBo.cancel;
				DebtOrderRefundUid = debtOrderRefundBo.uid;
			}
			catch (Exception ex)
			{
				// A failure is only logged, so any property not assigned before the throw keeps
				// its default value.
				LoggerFactory.GetLogger().ErrorAsync("初始化还款历史项异常".Localize(), ex);
			}
		}

		public string RefundDateTime
		{
			get
			{
				return _refundDateTime;
			}
			set
			{
				if (_refundDateTime != value)
				{
					_refundDateTime = value;
					RaiseNotifyPropertyChanged("RefundDateTime");
				}
			}
		}

		public decimal RefundAmount
		{
			get
			{
				return _refundAmount;
			}
			set
			{
				if (_refundAmount != value)
				{
					_refundAmount = value;
					RaiseNotifyPropertyChanged("RefundAmount");
					// SurplusAmount has no setter of its own, so each input it depends on
					// announces it as changed.
					RaiseNotifyPropertyChanged("SurplusAmount");
				}
			}
		}

		public decimal PaidAmount
		{
			get
			{
				return _paidAmount;
			}
			set
			{
				if (_paidAmount != value)
				{
					_paidAmount = value;
					RaiseNotifyPropertyChanged("PaidAmount");
					RaiseNotifyPropertyChanged("SurplusAmount");
				}
			}
		}

		/// <summary>
		/// Paid minus refunded: for example, a paid amount of 100 with 30 refunded shows 70.
		/// </summary>
		public decimal SurplusAmount => _paidAmount - _refundAmount;

		public string RefundPayMethod
		{
			get
			{
				return _refundPayMethod;
			}
			set
			{
				if (_refundPayMethod != value)
				{
					_refundPayMethod = value;
					RaiseNotifyPropertyChanged("RefundPayMethod");
					// PaymentMethodText is derived from this value, so bindings to it must refresh
					// as well.
					RaiseNotifyPropertyChanged("PaymentMethodText");
				}
			}
		}

		public IPayment GetPayMethodType()
		{
			// Searches the payments offered for credit order repayment and matches them by code
			// against the stored refundPayMethodCode; it returns null when none matches.
			return (from T in ObjectsContainer.GetObject<IPaymentServices>().GetPayments(PaymentEntrance.CreditOrderRepayment, false, true)
				where T.GetPaymentCode() == debtOrderRefund.refundPayMethodCode
				select T).FirstOrDefault();
		}

		public string PayMethodInfo
		{
			get
			{
				string result = "";
				var payment = GetPayMethodType();
				// A code with no matching payment is treated as cash. Types not listed in the
				// switch leave the text empty.
				var payMethodType = payment?.PayMethodType ?? PayMethodType.Cash;
				switch (payMethodType)
				{
					case PayMethodType.Cash:
						result = "需人工退还现金".Localize();
						break;
					case PayMethodType.POSPay:
						result = "系统将申请原路退款".Localize();
						break;
					case PayMethodType.AccountManageDeposit:
						result = "将自动冲平台账记录".Localize();
						break;
				}
				return result;
			}
		}

		public bool IsCancel
		{
			get
			{
				return _isCancel;
			}
			set
			{
				if (_isCancel != value)
				{
					_isCancel = value;
					RaiseNotifyPropertyChanged("IsCancel");
					RaiseNotifyPropertyChanged("IsRefund");
					RaiseNotifyPropertyChanged("RefundState");
				}
			}
		}

		public bool IsRefund

		{
			get
			{
				// True only for a record that is not cancelled and whose source is none of 1, 11
				// or 19; a cancelled record always gives false.
				if (!IsCancel)
				{
					if (debtOrderRefund.source != 1)
					{
						if (debtOrderRefund.source == 11) return false;
						if (debtOrderRefund.source != 19) return true;
						return false;
					}
					return false;
				}
				return !IsCancel;
			}
		}

		public string RefundState
		{
			get
			{
				if (!IsCancel)
				{
					return "正常还款".Localize();
				}
				return "已作废".Localize();
			}
		}

		public string PaymentMethodText
		{
			get
			{
				if (!string.IsNullOrEmpty(RefundPayMethod))
				{
					return RefundPayMethod;
				}
				return "--";
			}
		}

		public decimal ZeroAmount => decimal.Zero;


		/// <summary>
		/// Each step shows its own message and returns false to stop the chain, so a later step
		/// never runs after an earlier refusal.
		/// </summary>
		public IViewCommand CancelCommand => new ActionCommand(obj =>
		{
			try
			{
				// 1. 验证撤销权限
				if (!ValidateCancelPermission())
				{
					return;
				}

				// 2. 验证撤销时间限制
				if (!ValidateCancelTimeLimit())
				{
					return;
				}

				// 3. 显示反结账提示框
				if (!ShowReverseCheckoutPrompt())
				{
					return;
				}

				// 4. 执行撤销操作
				ExecuteCancelOperation();
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync("撤销还款操作异常".Localize(), ex);
				// Reached only by exceptions that escape the steps, because each step catches its
				// own exceptions.
				PeltaLin.UIKit.Controls.MessageBox.Show(Window.GetWindow(RepayHistoryWindow), "撤销还款失败，请稍后重试！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
			}
		});

		public IViewCommand CloseDialogCommand => new ActionCommand(obj =>
		{
			// 关闭弹窗，不执行撤销操作
			if (obj is WindowEx window)
			{
				// With the confirmation window as the parameter, DialogResult false makes its
				// ShowDialog return false, and ShowReverseCheckoutPrompt treats that as a cancel.
				window.DialogResult = false;
				window.Close();
			}
		});

		public IViewCommand ConfirmReverseCheckoutCommand => new ActionCommand(obj =>
		{
			// 点击"知道了"，关闭提示框并继续撤销流程
			if (obj is WindowEx window)
			{
				// DialogResult true is the only result that lets ShowReverseCheckoutPrompt
				// continue to the cancel operation.
				window.DialogResult = true;
				window.Close();
			}
		});

		/// <summary>
		/// 验证撤销权限
		/// </summary>
		private bool ValidateCancelPermission()
		{
			try
			{
				// The request goes out as an event; handlers record the outcome in IsSuccessed,
				// which is read once RaiseEvent returns.
				var eventArgs = new RequestCashierManagerEventArgs()
				{
					CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.Reversed, false, 1L),
					EnableUseCashierManagerAuth = false
				};

				new RequestCashierManagerEvent().RaiseEvent(eventArgs);

				if (!eventArgs.IsSuccessed)
				{
					PeltaLin.UIKit.Controls.MessageBox.Show(Window.GetWindow(RepayHistoryWindow), "【您无权限执行此操作】".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
					LoggerFactory.GetLogger().WarnAsync("撤销还款权限验证失败");
					return false;
				}

				return true;
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync("验证撤销权限异常".Localize(), ex);
				return false;
			}
		}

		/// <summary>
		/// 验证撤销时间限制
		/// </summary>
		private bool ValidateCancelTimeLimit()
		{
			try
			{
				// The limit applies only when the cashier's settings have a positive
				// CancelTicketDaysLimit; a null or non-positive value allows cancelling at any
				// age.
				var cashierExt = CashierService.GetCashierExt(SecurityContext.Cashier.UId);
				// 获取撤销时间限制天数
				if (cashierExt != null && cashierExt.CancelTicketDaysLimit != null && cashierExt.CancelTicketDaysLimit > 0)
				{
					// 计算时间差
					var timeDiff = DateTime.Now - Convert.ToDateTime(debtOrderRefund.sysCreateTime);
					// TotalDays is fractional and the comparison is strict: with a 7-day limit, a
					// record 8.5 days old is refused, while one exactly 7.0 days old passes.
					var daysDiff = timeDiff.TotalDays;

					// 检查是否超过天数限制
					if (daysDiff > cashierExt.CancelTicketDaysLimit.Value)
					{
						PeltaLin.UIKit.Controls.MessageBox.Show(Window.GetWindow(RepayHistoryWindow), string.Format("此单据已超过{0}天，无法执行此操作！".Localize(), cashierExt.CancelTicketDaysLimit.Value), "系统消息".Localize(), MessageBoxButton.OK);
						LoggerFactory.GetLogger().WarnAsync($"撤销还款超时，已超过{cashierExt.CancelTicketDaysLimit.Value}天");
						return false;
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync("验证撤销时间限制异常".Localize(), ex);
				return false;
			}
		}

		/// <summary>
		/// 执行撤销操作
		/// </summary>
		private void ExecuteCancelOperation()
		{
			try
			{
				var msg = "";

				// 1. 处理银联支付退款逻辑（如果是银联支付）
				var payPaymentMethod = GetPayMethodType();
				if (payPaymentMethod != null)
				{
					// Only UnionPay needs a device-side reversal here; other payment types go
					// straight to the server cancel.
					if (payPaymentMethod.PayMethodType == PayMethodType.UnionPay)
					{
						if (!ProcessUnionPayRefund(payPaymentMethod, out msg))
						{
							return;
						}
					}
				}

				// 2. 调用撤销还款服务
				if (!CallCancelRefundService(out msg))
				{
					// On failure the service call has already shown its message, so the step just
					// returns and the list is not reloaded.
					return;
				}

				// 3. 刷新历史记录
				ParentViewModel.Search();
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync("执行撤销操作异常".Localize(), ex);
				PeltaLin.UIKit.Controls.MessageBox.Show(Window.GetWindow(RepayHistoryWindow), "撤销还款失败，请稍后重试！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
			}
		}

		/// <summary>
		/// 处理银联支付退款
		/// </summary>
		private bool ProcessUnionPayRefund(IPayment payment, out string msg)
		{
			try
			{
				msg = "";
				// 反序列化银联支付结果
				var payDeviceResult = JsonHelper.ToObject<PayDeviceResult>(debtOrderRefund.payDeviceResult);
				if (payDeviceResult != null)
				{
					// 初始化支付信息
					payment.InitWithTicketPayment(new TicketPayment(payment.GetPaymentCode().ToString(), debtOrderRefund.refundAmount));

					// 执行银联退款
					var localDevicePay = payment as LocalDevicePay;
					// InitWithTicketPayment is called first with the payment code and the stored
					// refundAmount. Cannel may fill msg with the device's own text, and a
					// localized default is used only when it leaves msg empty.
					if (!localDevicePay.Cannel(payDeviceResult, ref msg))
					{
						if (string.IsNullOrEmpty(msg))
						{
							msg = "银联退款失败，请确认！".Localize();
						}
						PeltaLin.UIKit.Controls.MessageBox.Show(Window.GetWindow(RepayHistoryWindow), msg, "系统消息".Localize(), MessageBoxButton.OK);
						LoggerFactory.GetLogger().ErrorAsync($"银联退款失败：{msg}");
						return false;
					}
				}
				else
				{
					LoggerFactory.GetLogger().WarnAsync("银联支付信息不全，撤销还款失败");
					PeltaLin.UIKit.Controls.MessageBox.Show(Window.GetWindow(RepayHistoryWindow), "银联支付信息不全，撤销还款失败".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
					return false;
				}

				return true;
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync("处理银联支付退款异常".Localize(), ex);
				msg = "处理银联退款异常";
				return false;
			}
		}

		/// <summary>
		/// 调用撤销还款服务
		/// </summary>
		private bool CallCancelRefundService(out string msg)
		{
			try
			{
				// Out parameters cannot be used inside a lambda, so the service writes to this
				// local and its value is copied to msg after the call.
				var msg1 = "";
				msg = "";
				var chargeOrderServices = ObjectsContainer.GetObject<IChargeOrderServices>();
				// Runs the service call while a waiting message is shown and returns the bool the
				// call produces.
				var isSuccess = WaitingWorkerThread.LockForWPF("正在撤销还款，请稍等。。。".Localize(), () =>
				{
					var request = new CancelRefundRequestModel()
					{
						refundUid = DebtOrderRefundUid
					};
					return chargeOrderServices.CancelRefund(request, out msg1);
				});
				msg = msg1;
				if (isSuccess)
				{
					// The local record with the same uid is deleted only after the server confirms
					// the cancel.
					ObjectsContainer.GetObject<IChargeOrderRepository>().Delete(DebtOrderRefundUid);
					PeltaLin.UIKit.Controls.MessageBox.Show(Window.GetWindow(RepayHistoryWindow), "撤销还款成功！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
				}
				else
				{
					if (string.IsNullOrEmpty(msg))
					{
						msg = "撤销还款失败！".Localize();
					}
					PeltaLin.UIKit.Controls.MessageBox.Show(Window.GetWindow(RepayHistoryWindow), msg, "系统消息".Localize(), MessageBoxButton.OK);
				}

				return isSuccess;
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync("调用撤销还款服务异常".Localize(), ex);
				msg = "调用撤销还款服务异常";
				return false;
			}
		}

		/// <summary>
		/// 显示反结账提示框
		/// </summary>
		private bool ShowReverseCheckoutPrompt()
		{
			try
			{
				// 创建反结账提示窗口
				var confirmWindow = new ReverseCheckoutConfirmWindow(this)
				{
					Owner = RepayHistoryWindow
				};

				// 显示弹窗
				var result = confirmWindow.ShowDialog();

				// 如果用户取消了操作，返回失败
				if (result != true)
				{
					// ShowDialog returns null or false unless the dialog set DialogResult to true,
					// so both of those results stop the cancel.
					return false;
				}

				return true;
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync("显示反结账提示异常".Localize(), ex);
				PeltaLin.UIKit.Controls.MessageBox.Show(Window.GetWindow(RepayHistoryWindow), "显示反结账提示失败，请稍后重试！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
				return false;
			}
		}

	}
}
