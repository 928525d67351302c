/*
 * Template for checks on a partial return. Check rejects unusable input by throwing, then hands
 * the rest to the subclass's CheckCore, which can therefore assume both sequences are non-empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketModule.Models
{
    internal abstract class ReturnPartialProductConditionBase : IReturnPartialProductCondition
    {
        /// <summary>
        /// 校验条件
        /// </summary>
        /// <param name="allTicketItems"></param>
        /// <param name="returnProducts"></param>
        /// <returns></returns>
        protected abstract bool CheckCore(IEnumerable<TicketItem> allTicketItems, IEnumerable<ReturnProductInfo> returnProducts, out string message);

        /// <summary>
        /// 校验条件
        /// </summary>
        /// <param name="allTicketItems"></param>
        /// <param name="returnProducts"></param>
        /// <returns></returns>
        public bool Check(IEnumerable<TicketItem> allTicketItems, IEnumerable<ReturnProductInfo> returnProducts, out string message)
        {
            message = string.Empty;
            // An empty or null list of ticket items is treated as a caller error and throws,
            // rather than returning false with a message.
            if (allTicketItems == null || !allTicketItems.Any())
            {
                throw new ArgumentException("allTicketItems");
            }

            // At least one entry must have a positive quantity. A list whose entries all have
            // quantity 0, which includes negatives clamped by ReturnProductInfo, also throws.
            if (returnProducts == null || !returnProducts.Any(o => o.ReturnQuantity > 0))
            {
                throw new ArgumentException("returnProducts");
            }

            // The message and result come entirely from the subclass once the guards pass.
            return CheckCore(allTicketItems, returnProducts, out message);
        }
    }
}
