/*
 * Carries the chosen plan's uid, order number and item list to the page's screen-confirm command.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.LabelPriceTagModule
{
    class ProductPlanForErp
    {
        public long Uid { get; set; }

        public string OrderNo { get; set; }

        public List<ProductPlanListItem> PlanItemList { get; set; }
    }
}
