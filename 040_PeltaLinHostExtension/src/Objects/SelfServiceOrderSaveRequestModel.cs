/*
 * Holds one flag, ForceEnable, for a self-service order save request.
 */
namespace PeltaLin.HostExtension.Objects
{
    public class SelfServiceOrderSaveRequestModel
    {
        public bool ForceEnable { get; set; }
    }
}
