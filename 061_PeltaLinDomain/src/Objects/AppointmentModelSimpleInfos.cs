/*
 * Query condition for simple appointment lookups that adds a time window, a customer name and
 * phone, and a state filter flag to the BaseApiModel fields. It is used as the condition of
 * QueryAppointmentSimpleInfosRequestModel.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class AppointmentModelSimpleInfos:BaseApiModel
    {
        public DateTime beginDateTime { get; set; }

        public DateTime endDateTime { get; set; }

        public string customerName { get; set; }

        public string customerTel { get; set; }

        /// <summary>
        /// 0需要过滤无效状态的订单数据，1需要全状态的订单数据
        /// </summary>
        public int needAllSteteAppointments { get; set; }



    }
}
