#region
//客户积分的支付开关
#endregion 
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Links a payment method code to points payment. usePeltalinCustomer is 1 to bind a member
    /// account and 0 not to. currencyType names the points currency.
    /// </summary>
    public class CustomerPointPaySwitch
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 支付方式的Code
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string showName { get; set; }
        /// <summary>
        /// 订单的支付方式
        /// </summary>
        public string payMethod { get; set; }
        /// <summary>
        /// 是否绑定会员账户 1-绑定 0-不绑定
        /// </summary>
        public int usePeltalinCustomer { get; set; }
        /// <summary>
        /// UserID
        /// </summary>
        public int userId { get; set; }
        /// <summary>
        /// 表示积分的货币类型
        /// </summary>
        public string currencyType { get; set; }
    }
}
