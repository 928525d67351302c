/*
 * Print data for a delivery time change ticket, pairing the third-party order with the update DTO.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    //配送时间更改小票
    [PrintTempBuilder("PosTouch.Printer.TempBuilder.DeliveryTimeUpdateTempBuilder")]
    public class DeliveryTimeUpdateData
    {
        /*
         第三方订单
         */
        public SocketOrder SocketOrder { get; set; }

        /*
         配送时间更改
         */
        public DeliveryTimeUpdateDTO Data { get; set; }
    }
}
