/*
 * Adds face payment to an aggregate package by forwarding face-code requests to the first channel
 * that reports itself as a face channel. When there is no such channel, or its payment does not
 * support face payment, an error result is returned instead of an exception.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace PeltaLin.PaymentModule.Implementations
{
    public class ScanCodeAndFacePayAggregatePaymentPackage : AggregatePaymentPackage, IFacePay
    {
        public ScanCodeAndFacePayAggregatePaymentPackage(PaymethodMergeSetting setting, List<IThridPayChannelWapper> channels)
        : base(setting, channels)
        { }
        public ApiResult<FaceCode> GetFaceCode()
        {
            // The payment is looked up on every call, so channel changes take effect without
            // caching.
            var payment = channels.FirstOrDefault(o => o.IsFaceChannel())?.GetPayment() as IFacePay;
            if (payment == null)
            {
                return new ApiResult<FaceCode>
                {
                    Status = ResponseStatus.Error,
                    Message = "未配置聚合刷脸支付方式！".Localize()
                };
            }
            else
            {
                return payment.GetFaceCode();
            }
        }
        public Task<ApiResult<FaceCode>> GetFaceCodeAsync()
        {
            // Wraps the synchronous lookup in a task started through Task.Factory.StartNew, so the
            // same result or error result comes back asynchronously.
            return Task.Factory.StartNew(() =>
            {
                return GetFaceCode();
            });
        }
    }
}
