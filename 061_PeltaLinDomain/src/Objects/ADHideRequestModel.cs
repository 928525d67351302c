/*
 * API request payload that adds a single advertising uid to BaseApiModel.
 */
using PeltaLin.Infrastructure.Data;
using FenlaTra;

namespace PeltaLin.Domain.Objects
{
    public class ADHideRequestModel : BaseApiModel
    {
        public long advertisingUid { get; set; }
    }
}
