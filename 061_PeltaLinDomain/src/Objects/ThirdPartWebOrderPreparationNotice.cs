/*
 * Print data for a preparation ticket of a third-party web order, pairing the order with its
 * preparation notice DTO.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    //配餐小票打印
    [PrintTempBuilder("PosTouch.Printer.TempBuilder.ThirdPartWebOrderPreparationNoticeTempBuilder")]
    public class ThirdPartWebOrderPreparationNotice
    {
        public SocketOrder SocketOrder { get; set; }

        //外带打印
        public PreparationNoticeDTO PreparationNoticeData { get; set; }
    }
}
