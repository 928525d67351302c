using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Request of IProductServices.UpdateProductCollect: sets the print state of the collected
    /// products in uidList (024 marks them printed with printState 1).
    /// </summary>
    public class UpdateProductCollectRequest : BaseApiModel
    {
        public List<long> uidList { get; set; }

        public int printState { get; set; }
    }
}
