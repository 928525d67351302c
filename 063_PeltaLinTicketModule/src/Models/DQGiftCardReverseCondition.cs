/*
 * Blocks reversing a ticket on one application edition when the product-order service flags any of
 * the ticket's item products as special. On other editions, or when the ticket has no item list,
 * the check passes.
 */
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 单号为DQ版本的特殊情况的检查：单据有特殊商品时禁止反结账
    /// </summary>
    internal class DQGiftCardReverseCondition : TicketReverseConditionBase
    { 
        protected override bool CheckCore(TicketReverseServiceRequestModel data, out string message)
        {
            message = string.Empty;
            // The edition string must match exactly; for any other edition the method returns true
            // without consulting the service.
            if (PosClientContext.ApplicationEdition == "PC_POS_Special_DQ") {
                ObjectsContainer.GetObject<IProductOrderRepository>(false);
                // A null item list skips the service call, so the reversal proceeds.
                if (data.TicketItemsSource != null) {
                    // Blocks the reversal when the service reports that any item's product makes
                    // this a special BELVOLOR order.
                    if (ObjectsContainer.GetObject<PeltaLin.Domain.Services.IProductOrderServices>(false).CheckIsSpecialOrderForDQ((from T in data.TicketItemsSource
                                                                                                                                 select T.ProductUId))) {
                        // The message is localized before it is returned with false.
                        message = "单据包含礼品卡/储值特殊商品，不允许反结账！".Localize();
                        return false;
                    }
                }
            }

            return true;          
        }
    }
}
