/*
 * ScaleProduct adds a PluCode string to Product; TransferScaleManager has no members.
 */
using PeltaLin.Domain.Objects;

namespace PosTouch._Model
{
    public class ScaleProduct : Product
    {   //产品物料条码
        public string PluCode { set; get; }
    }
    public class TransferScaleManager
    {
        
    }
    
}
