/*
 * Turns a customer's shopping cards into display DTOs and skips any card whose rule is not found.
 * Each DTO is named after its rule, and an expired, not yet valid or empty card is marked with a
 * Name suffix and a Flag value. Each card costs two repository lookups, one for its rule and one
 * for its basis. The finished list is sorted mainly by start date.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.PaymentModule.Implementations
{
    public class ShoppingCardServices : IShoppingCardServices
    {
        public List<ShoppingCardDto> BuildToShoppingCardDtos(List<ShoppingCard> shoppingCards)
        {
            // A null or empty input returns an empty list.
            var result = new List<ShoppingCardDto>();
            ShoppingCardDto toAdd = null;
            long ruleid = 0;
            if (shoppingCards != null
                && shoppingCards.Count > 0)
            {
                foreach (var shoppingCard in shoppingCards)
                {
                    ruleid = shoppingCard.ShoppingCardRuleUid;
                    var shoppingCardRule = ObjectsContainer.GetObject<IShoppingCardRuleRepository>()
                                                           .GetShoppingCardRuleByUId(ruleid);
                    if (shoppingCardRule != null)
                    {
                        toAdd = new ShoppingCardDto();
                        toAdd.ShoppingCardRuleUid = shoppingCard.ShoppingCardRuleUid;
                        toAdd.ShoppingCardRuleUserUid = shoppingCard.ShoppingCardRuleUserId;
                        toAdd.Balance = shoppingCard.Balance;
                        toAdd.ExpireDateTime = shoppingCard.ExpireDateTime;
                        toAdd.StartUseDateTime = shoppingCard.StartUseDateTime;
                        // A rule with Uid 0 gets a localized placeholder name instead of its own
                        // name.
                        if (shoppingCardRule.Uid == 0)
                            toAdd.Name = "未知(非本店卡)".Localize();
                        else
                            toAdd.Name = shoppingCardRule.Name;
                        toAdd.PurchaseDateTime = shoppingCard.PurchaseDateTime;
                        toAdd.UId = shoppingCard.UId;
                        toAdd.createUserCompany = shoppingCard.createUserCompany;
                        // The DTO is added before the checks below. It is a reference, so the
                        // later Name and Flag changes still show in the list.
                        result.Add(toAdd);

                        // Only the first matching state applies: expired gives -1, not yet started
                        // gives 2, a balance of zero or below gives 1. An expired card with no
                        // balance gets -1, and a card that matches none keeps the default Flag.
                        if (shoppingCard.ExpireDateTime != null && shoppingCard.ExpireDateTime < DateTime.Now)
                        {
                            toAdd.Name += "(已过期)".Localize();
                            toAdd.Flag = -1;
                        }
                        else if (shoppingCard.StartUseDateTime != null && shoppingCard.StartUseDateTime >= DateTime.Now)
                        {
                            toAdd.Name += "(未生效)".Localize();
                            toAdd.Flag = 2;
                        }
                        else if (shoppingCard.Balance <= 0)
                        {
                            toAdd.Flag = 1;
                        }

                        var basis = ObjectsContainer.GetObject<IShoppingCardRepository>().GetShoppingCardBasisByRuleId(ruleid);

                        if (basis != null)
                        {
                            toAdd.Basis = basis;
                        }
                    }
                }
            }
            // Enumerable.OrderBy is stable and each call re-sorts the whole list, so the last key
            // decides first. Cards sort by start date, with a missing date first. Ties are broken
            // by expiry date, with a missing date last, and then by balance, with zero balances
            // last.
            result = result.OrderBy(T => T.Balance == 0 ? int.MaxValue : T.Balance)
                .OrderBy(T => T.ExpireDateTime == null ? DateTime.MaxValue : T.ExpireDateTime ?? DateTime.MaxValue)
                .OrderBy(T => T.StartUseDateTime == null ? DateTime.MinValue : T.StartUseDateTime ?? DateTime.MinValue)
                .ToList();
            return result;
        }
    }
}
