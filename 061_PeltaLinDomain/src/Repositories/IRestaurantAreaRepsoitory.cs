/*
 * Reads restaurant areas by area type, by uid or by a list of uids, and looks up a seating fee
 * name by uid.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IRestaurantAreaRepsoitory
    {
        IEnumerable<RestaurantArea> GetRanges(int areaType);

        /// <summary>
        /// 根据排序号排序，目前执行该接口HQ创建的区域功能才能生效，单店没有修改界面；grid控件需要禁用拖拽功能
        /// </summary>
        /// <param name="areaType"></param>
        /// <returns></returns>
        IEnumerable<RestaurantArea> GetRangesBySortNo(int areaType);

        string GetSeatingFeeNameByUId(long uId);

        /// <summary>
        /// Here the uids come in as a string array, while GetByUid takes a long.
        /// </summary>
        IEnumerable<RestaurantArea> GetRangesByUids(string[] uids);

        RestaurantArea GetByUid(long uid);
    }
}
