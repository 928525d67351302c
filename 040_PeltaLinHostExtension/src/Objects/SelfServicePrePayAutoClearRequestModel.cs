/*
 * Request to accept a prepaid self-service order and clear it, with a builder for the action
 * description. OrderItems is excluded from JSON, so BuildDescription must run while the items are
 * still set in memory.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Services;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.Infrastructure;

namespace PeltaLin.HostExtension.Objects
{
    public class SelfServicePrePayAutoClearRequestModel : IClientActionDescription
    {
        public long UId { get; set; }
        public string OrderNo { get; set; }
        public bool IsAuto { get; set; }

        public long TableUid { get; set; }
        public string TicketSn { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public IEnumerable<PendingOrderItem> OrderItems { get; set; }


        /// <summary>
        /// 主控统计房台业务用的描述
        /// </summary>
        public string Description { get; set; }

        public IEnumerable<ClientActionDetailItem> ActionDetailItems { get; set; }

        /// <summary>
        /// Always overwrites Description, even with no items. Null items are skipped, and entries
        /// are joined with "；". For example, A with quantity 2 and B with quantity 1 give "A x2；B
        /// x1".
        /// </summary>
        public void BuildDescription()
        {
            var orderItems = new StringBuilder();

            if (OrderItems != null)
            {
                foreach (var item in OrderItems.Where(item => item != null))
                {
                    if (orderItems.Length > 0)
                    {
                        orderItems.Append("；");
                    }

                    orderItems.Append(item.ProductName).Append(" x").Append(item.Quantity);
                }
            }

            Description = string.Format("自助单接单并生成单据；自助单号：{0}，单据号：{1}，商品信息：{2}", OrderNo, TicketSn, orderItems);
        }
    }
}
