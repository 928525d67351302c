/*
 * Recognises member dynamic codes as a scan-code channel by delegating the check to
 * CustomerService.IsCustomerDynamicCode, and names the channel with a localized label.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Services.Payments;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule.Models.Payments
{
    public class CustomerChannelByScanCode:IChannelByScanCode
    {
        CustomerService _customerService = new CustomerService();

        public string ChannelName()
        {
            return "会员查询".Localize();
        }
        public bool IsChannel(string scanCode)
        {
            return _customerService.IsCustomerDynamicCode(scanCode);
        }
    }
}
