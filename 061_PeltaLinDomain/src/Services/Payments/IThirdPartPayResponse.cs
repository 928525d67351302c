/*
 * Payment contracts: resolve a customer from a scan code with an out pay barcode, match a scan
 * code to a third-party channel, and expose a third-party user id.
 */
namespace PeltaLin.Domain.Services.Payments
{
    public interface IQueryCustomerByScanCode
    {
        PeltaLin.Domain.Objects.Customer GetCustomerByScanCode(string scanCode, PeltaLin.Domain.Objects.Customer currentCustomer,out string payBarcode);
    }

    public interface IThridPayChannelByScanCode : IChannelByScanCode
    {
        string ChannelName();

        bool IsChannel(string scanCode);

        int GetPayCode();

        int OrderNum { get; }
    }

    public interface IThirdPartPayResponse
    {
        string ThirdPartUserId { get; }
    }
}
