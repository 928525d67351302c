/*
 * Plain holder for an order number, a notice time and an integer flag, created through an empty
 * constructor.
 */
namespace PeltaLin.Domain.Objects
{
    using System;

    public class ProductOrderAppointmentNotice
    {
        public string OrderNO { get; set; }

        public DateTime NoticeTime { get; set; }

        public int IsNotice { get; set; }

        public ProductOrderAppointmentNotice()
        {
        }
    }
}
