/*
 * Print data for a customer comment update ticket, pairing the third-party order with the comment
 * DTO.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    //顾客留言更新小票
    [PrintTempBuilder("PosTouch.Printer.TempBuilder.CommentUpdateTempBuilder")]
    public class CommentUpdateData
    {
        /*
         第三方订单
         */
        public SocketOrder SocketOrder { get; set; }

        /*
         顾客留言
         */
        public CommentUpdateDTO Data { get; set; }
    }
}
