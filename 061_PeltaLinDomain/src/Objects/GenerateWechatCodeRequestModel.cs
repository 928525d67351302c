/*
 * Request payload with a message text, two cashier identifiers and an industry number.
 */
namespace PeltaLin.Domain.Objects
{
    public class GenerateWechatCodeRequestModel : BaseApiModel
    {
        public string message { get; set; }
        public long cashierUid { get; set; }
        public long cashierId { get; set; }
        public int industry { get; set; }
    }
}
