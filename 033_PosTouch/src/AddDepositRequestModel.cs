/*
 * Builds the request body for recording a deposit (存酒). AddDepositRequestModel carries one
 * ProductDeposit, and that holds the customer, the operator, the deposit time and a list of
 * DepositItem rows. The caller creates the request with an Owner to fill in the credentials, then
 * attaches the deposit object. No constructor here creates the items list, so it stays null until
 * the caller assigns one.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class AddDepositRequestModel : BaseApiModel
    {
        public AddDepositRequestModel()
        {
        }

        /// <summary>
        /// Copies the owner's account and password into the inherited credential fields. A null
        /// owner throws NullReferenceException before anything is set.
        /// </summary>
        public AddDepositRequestModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        public ProductDeposit deposit { get; set; }//存酒对象
    }

    /// <summary>
    /// 存酒
    /// </summary>
    [Serializable]
    class ProductDeposit
    {
        public long uid { get; set; }

        /// <summary>
        /// 收取罚金的店员id即操作员，必须收取存酒保管罚金的时候传此值
        /// </summary>
        public int chargeUserId { get; set; }

        /// <summary>
        /// 存酒会员的userId，即客户，存酒不可为空，爱上保护点时传此值
        /// </summary>
        public int customerUserId { get; set; }
        /// <summary>
        /// 存酒会员的userId，即客户，存酒不可为空，时传此值
        /// </summary>
        public long customerUid { get; set; }
        /// <summary>
        /// 店员各户端登录人的uid，即操作员，不可为空
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 存酒时间
        /// </summary>
        public DateTime depositTime { get; set; }

        /// <summary>
        /// 存酒商品数据
        /// </summary>
        public List<DepositItem> items { get; set; }
    }

    /// <summary>
    /// 存酒的商品数据
    /// </summary>
    [Serializable]
    class DepositItem
    {
        public DepositItem()
        { }

        /// <summary>
        /// Leaves productUnitUid and remark at their defaults (0 and null) and leaves surplusQty at
        /// 0.
        /// </summary>
        public DepositItem(long pUId, decimal qty)
        {
            productUid = pUId;
            depositQuantity = qty;
        }

        /// <summary>
        /// Works like the two-argument form but also sets surplusQty. That property is internal, so
        /// only code in this assembly can read or set it.
        /// </summary>
        public DepositItem(long pUId, decimal qty, decimal sQty)
        {
            productUid = pUId;
            depositQuantity = qty;
            surplusQty = sQty;
        }

        /// <summary>
        /// 商品uid
        /// </summary>
        public long productUid { get; set; }

        /// <summary>
        /// 存酒数量
        /// </summary>
        public decimal depositQuantity { get; set; }

        /// <summary>
        /// 单位id
        /// </summary>
        public long productUnitUid { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 已取酒数量
        /// </summary>
        internal decimal surplusQty { get; set; }
    }
}
