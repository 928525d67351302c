/*
 * Holds one order's status, dispatch, printing, refund and meal-notice flags, plus two tables that
 * turn raw status codes into small indexes. The constructor runs InitDic, so every instance made
 * with new starts with both tables filled. The public setters let callers replace the tables
 * afterwards.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public partial class ProductOrderStatus
    {

        public ProductOrderStatus()
        {
            this.InitDic();
        }

        public long Uid { get; set; }

        public string OrderNo { get; set; }


        public int Status { get; set; }

        public int DispatchStatus { get; set; }

        public long DispatchSyncUid { get; set; }

        public long DispatchUid { get; set; }

        public decimal? OrderTotalAmount { get; set; }

        public decimal? OrderTotalProfit { get; set; }
        /// <summary>
        /// 打印小票标识：0，未打印；1已打印
        /// </summary>
        public int IsPrintLabel { get; set; }

        public int InPrintToKitchen { get; set; }

        public bool InPrintDispatchTicket { get; set; }

        /// <summary>
        /// 申请退款状态
        /// </summary>
        public int IsApplyRefund { get; set; }

        /// <summary>
        /// 是否已发送备菜通知
        /// </summary>
        public int IsMealNotice { get; set; }

        /// <summary>
        /// 取餐时间
        /// </summary>
        public DateTime DispatchTime { get; set; }

        /// <summary>
        /// 取餐方式
        /// </summary>
        public int DispatchType { get; set; }

        /// <summary>
        /// 线上平台
        /// </summary>
        public int DispatchPlatform { get; set; }

        public Dictionary<int, int> DicProductOrderIndex { get; set; }

        public Dictionary<int, int> DicDispatchingIndex { get; set; }

        /// <summary>
        /// 退款金额
        /// </summary>
        public decimal? OrderRefundAmount { get; set; }

        /// <summary>
        /// 排队号
        /// </summary>
        public string LineUp { get; set; }

        /// <summary>
        /// Add throws ArgumentException on a repeated key, so listing a code twice fails at
        /// construction instead of overwriting the earlier entry.
        /// </summary>
        private void InitDic()
        {
            DicProductOrderIndex = new Dictionary<int, int>();
            DicDispatchingIndex = new Dictionary<int, int>();
            // Several order codes share an index: 1 and 5 both give 1, and -100 and -99 both give
            // 2, so an index alone cannot tell which code produced it. Codes not listed, such as
            // 3, have no entry, and the indexer throws KeyNotFoundException for them.
            DicProductOrderIndex.Add(0, 0);
            DicProductOrderIndex.Add(1, 1);
            DicProductOrderIndex.Add(5, 1);
            DicProductOrderIndex.Add(-100, 2);
            DicProductOrderIndex.Add(-99, 2);
            DicProductOrderIndex.Add(8, 3);
            DicProductOrderIndex.Add(2, 4);
            DicProductOrderIndex.Add(4, 5);
            // Dispatching codes 1, 5, 10, 50, 70 and 100 get indexes 0 through 5 in ascending key
            // order, one index per code.
            DicDispatchingIndex.Add(1, 0);
            DicDispatchingIndex.Add(5, 1);
            DicDispatchingIndex.Add(10, 2);
            DicDispatchingIndex.Add(50, 3);
            DicDispatchingIndex.Add(70, 4);
            DicDispatchingIndex.Add(100, 5);
        }


    }
}
