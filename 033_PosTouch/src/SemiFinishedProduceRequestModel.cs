/*
 * Request body that reports semi-finished product processing. It carries the owner's credentials
 * and a list of produce records, each with the product, the quantities processed and substandard,
 * and who performed the work and when.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain;

namespace PosTouch
{
    [Serializable]
    class SemiFinishedProduceRequestModel : BaseApiModel
    {
        public SemiFinishedProduceRequestModel() { }
        public SemiFinishedProduceRequestModel(Owner vUser) {
            account = vUser.Account;
            password = vUser.Password;
        }

        /// <summary>
        /// Mixes properties with public fields; the cashier, time, producer and staff-type values
        /// are fields.
        /// </summary>
        [Serializable]
        public class ProduceItem
        {
            public long uid { get; set; }
            public long semiFinishedProductUid { get; set; }
            public decimal quantity { get; set; }          //加工数量
            /// <summary>
            /// Null when no substandard quantity is reported.
            /// </summary>
            public decimal? substandardQuantity { get; set; }//不良品加工数量
            public long cashierUid;
            public DateTime produceTime;
            public long? producerUid;
            public int? operationStaffType;
        }
        public List<ProduceItem> produceItems { get; set; }
    }
}
