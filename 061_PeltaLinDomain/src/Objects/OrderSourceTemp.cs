/*
 * Sources of network orders, numbered 0 to 9 with no gaps; zero, NULL, is what an unset field
 * reads.
 */
namespace PeltaLin.Domain.Objects
{
    //网络订单来源
    public enum OrderSourceTemp
    {
        NULL = 0,

        POS = 1,

        MEITUAN = 2,

        ELEME = 3,

        OBBEVAN = 4,

        ZIYING = 5,

        /// <summary>
        /// 抖音到店
        /// </summary>
        OBBEVAN_HOUR = 6,

        /// <summary>
        /// 京东到家秒送
        /// </summary>
        JDDJ_MIAOSONG = 7,
        WebOrder = 8,
        Other = 9,
    }
}
