/*
 * Rejects reversal by ticket type, checking in order: already reversed, a refund ticket (Refund 1
 * or 3), a ticket the repository reports as deposited, and, in retail with the web-order config
 * flag at "0", a ticket with a web order number. The first match sets a localized message and
 * returns false.
 */
using System.Collections.Generic;
using PosCheckout;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 单据类型合法性的检查
    /// </summary>
    internal class TicketTypeReverseCondition : TicketReverseConditionBase
    {
        /// <summary>
        /// The repository is resolved once, when the condition instance is created.
        /// </summary>
        private ITicketRepository _ticketRepository = ObjectsContainer.GetObject<ITicketRepository>(false);

        protected override bool CheckCore(TicketReverseServiceRequestModel data, out string message)
        {
            message = string.Empty;
            var resultDto = data.TicketSource;

            if (resultDto.Reversed == 1)
            {
                message = "反结账单据无法再反结账！".Localize();
                return false;
            }

            if (resultDto.Refund == 1 || resultDto.Refund == 3)
            {
                message = "退货单据无法再反结账！".Localize();
                return false;
            }

            // A null result from the repository is treated as no deposited tickets.
            if ((this._ticketRepository.GetDepositedTicketUids(new List<long>() { resultDto.UId }) ?? new List<long>()).Contains(resultDto.UId))
            {
                message = "寄存单据不允许退货，请先取件再操作！".Localize();
                return false;
            }

            IUserConfigRepository userConfigRepo = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            // The config value is compared with exactly "0"; any other value lets web-order
            // tickets through.
            if (PosClientContext.IndustryVersion == IndustryVersion.Retail
                && userConfigRepo.GetValue(UserConfigKeys.POS_SYSPRM_ALLOW_OPERATION_WEBORDER_REVERSE_TICKET_FLAG) == "0"
                && !string.IsNullOrEmpty(resultDto.WebOrderNO))
            {
                message = "网单单据不允许反结账，请使用退货流程！".Localize();
                return false;
            }

            return true;
        }
    }
}
