/*
 * Defines two balance-transfer request bodies. The first moves money and points from one member
 * (fromCustomerUid) to another (toCustomerUid). The second moves a card's balance onto a member.
 * Both types offer a parameterless constructor and one that copies the owner's credentials. The
 * caller sets every other field one by one.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class CustomerCardToCardRechargeModel : BaseApiModel
    {
        public CustomerCardToCardRechargeModel()
        {
        }

        public CustomerCardToCardRechargeModel(Owner user)
        {
            account = user.Account;
            password = user.Password;
        }

        public long uid { get; set; }

        public long cashierUid { get; set; }

        public long fromCustomerUid { get; set; }

        public long toCustomerUid { get; set; }

        public decimal transferMoney { get; set; }

        public DateTime datetime { get; set; }

        /// <summary>
        /// Nullable, unlike cashierUid, so a transfer can leave the guider unset instead of holding
        /// 0.
        /// </summary>
        public long? guiderUid { get; set; }

        public decimal transferPoint { get; set; }

        public int disableFromCustomer { get; set; }

        //促销员提成信息
        public List<SaleGuider> saleGuiderList { get; set; }

        public string remark { get; set; }

        /// <summary>
        /// Nullable, so leaving it unset can be told apart from an explicit 0 gift amount.
        /// </summary>
        public decimal? giftMoneyIncludeInTransferMoney { get; set; }//固额有效的赠送额度

        public int rechargeType { get; set; }
    }

    [Serializable]
    class TransferCardBalanceToCustomerRequestModel : BaseApiModel
    {
        public TransferCardBalanceToCustomerRequestModel()
        {
        }

        public TransferCardBalanceToCustomerRequestModel(Owner user)
        {
            account = user.Account;
            password = user.Password;
        }

        public long uid { get; set; }

        public long cashierUid { get; set; }

        public long customerUid { get; set; }

        public long cardUid { get; set; }

        public decimal transferBalance { get; set; }

        public string remark { get; set; }
    }
}
