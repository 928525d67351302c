/*
 * Request options for the history check-in detect mode list; includeChild starts as true unless
 * set.
 */
namespace PeltaLin.Domain.Objects.AI.RequestModels
{
    public class GetHistoryCheckInDetectModeListRequestModel : BaseApiModel
    {
        /// <summary>
        /// 查询子设备还是根设备,1.查询本设备;0,查询子设备
        /// </summary>
        public bool includeChild { get; set; } = true;
    }
}
