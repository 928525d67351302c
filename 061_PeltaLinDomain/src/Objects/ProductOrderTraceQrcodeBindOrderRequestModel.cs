/*
 * Serializable request that binds trace QR code ids and setting-product ids to an order number,
 * together with user, ticket user, cashier job number and token.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ProductOrderTraceQrcodeBindOrderRequestModel : BaseApiModel
    {
        public int UserId { get; set; }

        public long TicketUserId { get; set; }

        public string OrderSn { get; set; }

        public List<long> QrcodeIds { get; set; }

        public List<long> SettingProductIds { get; set; }

        public string CashierJobNumber { get; set; }

        public string Token { get; set; }
    }
}
