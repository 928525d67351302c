/*
 * Result of completing a meal by code: the third-party order number, the pickup number, and the
 * order source name and key, all as strings.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class MealCompleteByCodeResDTO
    {
        /*
         第三方订单
         */
        public string orderNo { get; set; }

        /*
         取餐号
         */
        public string daySeq { get; set; }
        
        /*
         订单来源
         */
        public string orderSource { get; set; }

        /*
         订单来源编码
         */
        public string orderSourceKey { get; set; }
    }
}
