/*
 * Request with two flags, isBounced and isPrint, on top of BaseApiModel.
 */
namespace PeltaLin.Domain.Objects
{
    public class ReportGuestEffectDataRequest : BaseApiModel
    {
        public bool isBounced { get; set; }
        public bool isPrint { get; set; }
    }
}
