using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Request of IProductOrderServices.SetProductOrderStatus (RemoteServicePaths.SetProductOrderStatus):
    /// the web shop's open state, 1 open and 0 closed, as Storewebsite.status reads it back.
    /// </summary>
    [Serializable]
    public class UpdateStoreWebSiteStatusRequestModel : BaseApiModel
    {
        public int status { get; set; }
    }
}
