using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.UIKit;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule
{
	/// <summary>
	/// View model for a bank-card payment option that asks for a terminal or channel to be set up
	/// before use, times each payment, and completes locally when no card device is attached.
	/// </summary>
	public class UnionPayViewModel : PaymentViewModel
	{
        private PaymentServices _paymentService = new PaymentServices();
		public UnionPayViewModel(PaymentPageViewModel pageViewModel
			, PaymentCaculateContext context
			, IPayment payment)
            : base(pageViewModel, context, payment)
		{
            this.Icon = @"pack://application:,,,/PeltaLin.Resources;component/Images/Payment/UnionPay.png";
		}

        public override bool IsRecordPayment
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True when the payment is not a UnionPay object, so only a UnionPay payment with no
        /// device counts as device-less.
        /// </summary>
        public bool HasDevice
        {
            get
            {
                UnionPay unionPay = Payment as UnionPay;
                // With no device, DoPay, DoManualCompletion and DoCancelPay set the success status
                // themselves rather than calling the base flow.
                return unionPay == null || unionPay.HasDevice();
            }
        }

        /// <summary>
        /// Set by StartDoPayDataReport; both duration reports subtract it, so it must run first or
        /// the duration is measured from zero.
        /// </summary>
        private ulong ulBeginMills;

        protected internal override void StartDoPayDataReport()
        {
            // 银联收款开始时间
            ulBeginMills = DataReportServicesFactory.DataReportService.SafeGetTickCount();
        }

        protected internal override void EndDoPayDataReport()
        {
            // 银联收款耗时毫秒数 = 银联收款结束时间 - 银联收款开始时间
            ulong ulDurationMills = DataReportServicesFactory.DataReportService.SafeGetTickCount() - ulBeginMills;
            IDataReportServices reportService = PeltaLin.Domain.Services.DataReportServicesFactory.DataReportService;
            reportService.ReportValue(DataReportKey.IntUnionPayTransactionDuration, (long)ulDurationMills);
        }

        protected override bool OnSelectPayment()
        {
            // Only these codes are gated; any other code goes straight to the base selection.
            var actionPaymentCodes = new List<int>()
            {
                3,
                -1325,
                -1326,
                -1327,
                -1328,
                -1329,
            };

            if (actionPaymentCodes.Contains(PaymentCode))
            {
                bool hasDefaultDevice = false;
                // Code 3 with no device counts as set up; code 3 with a device still needs an
                // enabled device config, like the other listed codes.
                if (PaymentCode == 3 && !HasDevice)
                {
                    hasDefaultDevice = true;
                }
                else
                {
                    // A null config list is treated as empty, which leaves the gated payment
                    // unavailable.
                    var deviceConfigs = _paymentService.GetPOSDeviceConfigs() ?? new List<POSDeviceConfig>();
                    var item = deviceConfigs.FirstOrDefault(o => o.payMethodCode == PaymentCode);
                    // Only the first config matching this code is checked, and it must have enable
                    // equal to 1.
                    if (item != null && item.enable == 1)
                    {
                        hasDefaultDevice = true;
                    }
                }

                if (!hasDefaultDevice)
                {
                    var repository = ObjectsContainer.GetObject<IOwnerRepository>();
                    var owner = repository.Get(refrshCache: false);
                    // The owner is read without refreshing and dereferenced directly, so a null
                    // owner throws here.
                    var logContent = string.Format(Localize("银豹账号:{0};UserId:{1};PaymentCode:{2};ClickTime:{3}"), owner.Account, owner.UserId, PaymentCode, DateTime.Now);
                    var _reportService = DataReportServicesFactory.DataReportService;
                    _reportService.ReportValue(DataReportKey.StringUnionPayClickLogs, logContent);

                    Controller.ShowMessage(Localize("尊敬的银豹客户：\r\n您的收银设备尚未开通支付通道服务。为确保收款正常，请尽快联系银豹运营团队或拨打服务热线：000-0000-0000 开通服务。"));

                    // Selection is refused after the click is logged and the merchant is told to
                    // request the service.
                    return false;
                }
            }
                        
            return base.OnSelectPayment();
        }

        protected internal override bool DoPay()
        {
            if (HasDevice)
            {
                var result = base.DoPay();

                // 银联POS支付耗时毫秒数 = 银联POS支付结束时间 - 发起支付时间
                ulong ulDurationMills = DataReportServicesFactory.DataReportService.SafeGetTickCount() - ulBeginMills;
                IDataReportServices reportService = PeltaLin.Domain.Services.DataReportServicesFactory.DataReportService;
                reportService.ReportValue(DataReportKey.IntUnionPayTransactionDoPayTime, (long)ulDurationMills);
                return result;
            }
            else
            {
                PayStatus = PayStatus.Paid;
                return true;
            }
        }

        protected internal override bool DoManualCompletion(string transactionNo)
        {
            if (HasDevice)
            {
                return base.DoManualCompletion(transactionNo);
            }
            else
            {
                PayStatus = PayStatus.ManualCompleted;
                return true;
            }
        }

        protected internal override bool DoCancelPay()
        {
            if (HasDevice)
            {
                return base.DoCancelPay();
            }
            else
            {
                PayStatus = PayStatus.Canceled;
                return true;
            }

        }
    }
}
