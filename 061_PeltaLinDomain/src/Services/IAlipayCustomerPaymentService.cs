/*
 * Declares NFC customer lookup, returning the user id, template id and card code through out
 * parameters, with enable and stop calls.
 */
namespace PeltaLin.Domain.Services
{
    public interface IAlipayCustomerPaymentService
    {
        bool GetNFCCustomer(out string alipayUId, out string templateId, out string cardCode, out string msg);

        bool EnableUseNFCCustomer();

        void StopNFCCustomer();
    }
}
