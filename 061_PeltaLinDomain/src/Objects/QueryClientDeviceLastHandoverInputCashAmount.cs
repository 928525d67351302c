/*
 * Request and response shapes for a time-bounded query of per-device cash records. The request
 * carries only a start and an end time on top of BaseApiModel. The response extends ApiResult and
 * adds a data list of flat items. Each item holds one input amount with its device number, cashier
 * uid, pay method code, two timestamps and its own keys.
 */
using System;
using System.Collections.Generic;


namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 查询收银机上笔交班记录的清点备用金
    /// </summary>
    [Serializable]
    public class QueryClientDeviceLastHandoverInputCashAmountRequest : BaseApiModel
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime startTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime endTime { get; set; }
    }


    /// <summary>
    /// 查询收银机上笔交班记录的清点备用金
    /// </summary>
    [Serializable]
    public class QueryClientDeviceLastHandoverInputCashAmountResponse : ApiResult
    {
        /// <summary>
        /// 获取的数据
        /// </summary>
        public List<QueryClientDeviceLastHandoverInputCashAmountItem> data { get; set; }
    }


    /// <summary>
    /// 查询收银机上笔交班记录的清点备用金
    /// </summary>
    [Serializable]
    public class QueryClientDeviceLastHandoverInputCashAmountItem
    {

        public long cashierUid { get; set; }
        public DateTime dateTime { get; set; }
        public string deviceNumber { get; set; }
        public long id { get; set; }
        /// <summary>
        /// Decimal, so cash amounts such as 100.50 keep their exact cents when the item is created
        /// from returned data.
        /// </summary>
        public decimal inputAmount { get; set; }
        public int payMethodCode { get; set; }
        public DateTime starttime { get; set; }
        public long uid { get; set; }
        public long userid { get; set; }

    }
}
