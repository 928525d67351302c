/*
 * Links a UHF RFID card, identified by its EPC string, to a product for one user, with a card
 * status and creation and update times. The row factory fills only those fields.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class UhfRFIDProductBinding
    {

        public long id { get; set; }
        public int userId { get; set; }
        public long productUid { get; set; }
        public string rfidCardEpc { get; set; }
        public int rfidCardStatus { get; set; }
        public DateTime createDateTime { get; set; }
        public DateTime updateDateTime { get; set; }

        /// <summary>
        /// Reads the seven row columns only. rfidBindType, planItemId, planItemUid, quantity and
        /// FailCount are not read and start at zero, so code that needs them must set them after
        /// Create returns.
        /// </summary>
        public static UhfRFIDProductBinding Create(DataRow row)
        {
            return new UhfRFIDProductBinding()
            {
                id = row.GetValue<long>("id"),
                userId = row.GetValue<int>("userId"),
                productUid = row.GetValue<long>("productUid"),
                rfidCardEpc = row.GetValue<string>("rfidCardEpc"),
                rfidCardStatus = row.GetValue<int>("rfidCardStatus"),
                createDateTime = row.GetValue<DateTime>("createDateTime"),
                updateDateTime = row.GetValue<DateTime>("updateDateTime")
            };
        }

        public int rfidBindType { get; set; }

        public int planItemId { get; set; }

        public long planItemUid { get; set; }
        public decimal quantity { get; set; }
        /// <summary>
        /// 绑定失败计数
        /// </summary>
        public int FailCount { get; set; }
    }
}
