/*
 * Response to a payment status check. It lists, for each order, its pay method, local order number
 * and an int completion flag.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class ValidatePaymentStatusResponeModel:NewJsonResult
    {
        public OrderStatusResult result { get; set; }
    }

    [Serializable]
    class OrderStatusResult
    {
        public List<OrderStatus> orderStatus { get; set; }
    }

    [Serializable]
    class OrderStatus
    {
        public string paymethod { get; set; }
        public string localOrderNo { get; set; }
        public int isCompleted { get; set; }
    }
}
