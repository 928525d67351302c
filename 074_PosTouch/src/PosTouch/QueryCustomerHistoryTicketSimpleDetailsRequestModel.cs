/*
 * Request for a member's simplified history tickets within a start and end time. It can be
 * narrowed by table card, ticket number or a set of staff user ids, and it carries paging state in
 * postBackParameter. queryAllStoreConsume is an int flag for including consumption at other
 * stores.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerHistoryTicketSimpleDetailsRequestModel : BaseApiModel
    {
        public QueryCustomerHistoryTicketSimpleDetailsRequestModel()
        {

        }

        /// <summary>
        /// Copies the owner's account and password into the inherited credential fields. The
        /// parameterless constructor leaves them unset.
        /// </summary>
        public QueryCustomerHistoryTicketSimpleDetailsRequestModel(PeltaLin.Domain.Objects.Owner user)
        {
            account = user.Account;
            password = user.Password;
        }
        /// <summary>
        /// 会员Uid
        /// </summary>
        public long customerUid { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime startTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime endTime { get; set; }
        /// <summary>
        /// 是否查询其它门店消费
        /// </summary>
        public int queryAllStoreConsume { get; set; }
        /// <summary>
        /// 台位号
        /// </summary>
        public string tableCardNo { get; set; }
        /// <summary>
        /// 分页参数
        /// </summary>
        public PostBackParameter postBackParameter { get; set; }
        //小票号
        public string ticketSn { get; set; }
        /// <summary>
        ///按员工账户搜索订单列表数据
        /// </summary>
        public List<Int32> specifyUserIds { get; set; }
        
    }
}
