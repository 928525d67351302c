/*
 * Request body for marking a micro-mall order as shipped: the order number plus the courier's name
 * and phone. The optional Owner constructor copies the credentials.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// 微商城订单发货
    /// </summary>
    [Serializable]
    class OrderShipModel : BaseApiModel
    {
        public OrderShipModel()
        {
        }

        public OrderShipModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        /// <summary>
        /// 订单单号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 配送人员姓名
        /// </summary>
        public string courierName { get; set; }

        /// <summary>
        /// 配送人员电话
        /// </summary>
        public string courierPhone { get; set; }
    }
}
