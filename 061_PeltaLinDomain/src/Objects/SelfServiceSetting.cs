/*
 * Holds self-service ordering settings: service, order and pay modes, seat fee, payment method
 * options as JSON text, the original order number for tickets, and open-table limits. The first
 * seven are virtual properties over private fields, so a subclass can override them; the rest are
 * auto-properties. Most are nullable, so an unset setting stays null instead of reading as zero.
 */
namespace PeltaLin.Domain.Objects
{
    public class SelfServiceSetting
    {
        private long _uid;
        /// <summary>
        /// _serviceMode is the only non-nullable mode; left unset it reads 0, which is neither of
        /// the two values listed on serviceMode.
        /// </summary>
        private short _serviceMode;
        private short? _orderMode;
        private short? _payMode;
        private decimal? _seatsPrice;
        /// <summary>
        /// Kept as raw JSON text; nothing in this class parses or checks it.
        /// </summary>
        private string _payMethodOptionJson;
        /// <summary>
        /// Nullable, so null stays distinct from an original order number of 0.
        /// </summary>
        private int? _originOrderNumber;

        /// <summary>
        /// 主键标识
        /// </summary>
        public virtual long uid
        {
            get { return _uid; }
            set { _uid = value; }
        }

        /// <summary>
        /// 点餐模式：1减库存模式，2出单模式
        /// </summary>
        public virtual short serviceMode
        {
            get { return _serviceMode; }
            set { _serviceMode = value; }
        }

        /// <summary>
        /// 点餐模式：0，先点餐后付款；1，先付款后点餐
        /// </summary>
        public virtual short? orderMode
        {
            get { return _orderMode; }
            set { _orderMode = value; }
        }

        /// <summary>
        /// 付款模式：0，付款码支付、1，扫码支付
        /// </summary>
        public virtual short? payMode
        {
            get { return _payMode; }
            set { _payMode = value; }
        }

        /// <summary>
        /// 座位费
        /// </summary>
        public virtual decimal? seatsPrice
        {
            get { return _seatsPrice; }
            set { _seatsPrice = value; }
        }

        /// <summary>
        /// 支付方式配置
        /// </summary>
        public virtual string payMethodOptionJson
        {
            get { return _payMethodOptionJson; }
            set { _payMethodOptionJson = value; }
        }

        /// <summary>
        /// 小票上要显示的订单编号的原始值
        /// </summary>
        public virtual int? originOrderNumber
        {
            get { return _originOrderNumber; }
            set { _originOrderNumber = value; }
        }

        /// <summary>
        /// 付款码支付自动付款购物车并打印小票
        /// 并开启付款码支付下无小票排队功能时，自动呼叫排队 0关闭 1开启
        /// </summary>
        public int? autoClearAndCashier { get; set; }

        /// <summary>
        /// 二维码支付成功自动付款购物车并打印小票 0关闭 1开启
        /// </summary>
        public int? autoCashierAndPrint { get; set; }

        /// <summary>
        /// 要求有开台才能点餐 0无限制 1有限制
        /// </summary>
        public int? requireOpenTableForOrder { get; set; }

        /// <summary>
        /// 开台时间限制Crontap表达式
        /// </summary>
        public string requireOpenTableCronExpression { get; set; }

        /// <summary>
        /// 排除开台时间限制的日期期间逗号分隔
        /// </summary>
        public string requireOpenTableExcludeDateTime { get; set; }
    }
}
