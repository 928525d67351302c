/*
 * Builds the per-item discount breakdown for a pending order item. It parses the item's discount
 * details from JSON and looks up the matching promotion rules in one repository call. It wraps
 * each detail with its rule and sums the discount amounts into TotalAmount.
 */
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class ChineseFoodOrderItemDiscountDetailViewModel : Bindable
    {
        ObservableCollection<DiscountDetailItemViewModel> discountDetails;
        public ChineseFoodOrderItemDiscountDetailViewModel(PendingOrderItem pendingOrderItem)
        {
            ProductName = pendingOrderItem.ProductName;
            decimal totalAmount = 0;
            List<DiscountDetailItemViewModel> subDiscountDetails = new List<DiscountDetailItemViewModel>();
            // The details are stored on the item as JSON text. A null or empty result leaves the
            // list empty and the total at zero.
            List<TicketItemDiscountDetail> ticketItemDiscountDetails = JsonHelper.ToObject<List<TicketItemDiscountDetail>>(pendingOrderItem.DiscountDetails);
            if (ticketItemDiscountDetails != null && ticketItemDiscountDetails.Count > 0)
            {
                // Fetches every referenced rule at once. A detail with no rule uid is looked up as
                // 0, and a null repository result becomes an empty list.
                IEnumerable<PromotionRule> promotionRules = ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IPromotionRuleRepository>().GetPromotionRuleByIds((ticketItemDiscountDetails.Select(T => T.discountRuleUid ?? 0)).ToList()) ?? new List<PromotionRule>();
                foreach (TicketItemDiscountDetail ticketItemDiscountDetail in ticketItemDiscountDetails)
                {
                    // The rule is null when no fetched rule has the detail's uid, and the item
                    // view model gets it as null.
                    DiscountDetailItemViewModel discountDetailViewModel = new DiscountDetailItemViewModel(ticketItemDiscountDetail, promotionRules.FirstOrDefault(T => T.UId == ticketItemDiscountDetail.discountRuleUid));
                    // Missing amounts count as zero. For example, details with 3.5, null and 1.5
                    // give a total of 5.0.
                    totalAmount += ticketItemDiscountDetail.discountTotalAmount ?? decimal.Zero;
                    subDiscountDetails.Add(discountDetailViewModel);
                }
            }
            TotalAmount = totalAmount;
            // Both values are set inside the constructor, which raises no change notification.
            DiscountDetails = new ObservableCollection<DiscountDetailItemViewModel>(subDiscountDetails);
        }

        public string ProductName { get; set; }

        public decimal TotalAmount { get; set; }

        public ObservableCollection<DiscountDetailItemViewModel> DiscountDetails
        {
            get { return discountDetails; }
            set {
                discountDetails = value;
            }
        }
    }
}
