using Newtonsoft.Json;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Links one image to both the appointment product and the appointment that holds it.
    /// </summary>
    [Serializable]
    public class AppointmentProductImage
    {
        /// <summary>
        /// 寄养项目id,
        /// </summary>
        public long appointmentProductUid { get; set; }

        /// <summary>
        /// 预约订单id,
        /// </summary>
        public long appointmentUid { get; set; }

        /// <summary>
        /// 标识,
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 图片地址,
        /// </summary>
        public string imageUrl { get; set; }

        /// <summary>
        /// 用户标识,
        /// </summary>
        public long userId { get; set; }
    }
}
