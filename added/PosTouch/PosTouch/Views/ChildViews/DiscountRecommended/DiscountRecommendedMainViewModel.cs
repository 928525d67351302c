using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.Views.ChildViews.DiscountRecommended
{
    /// <summary>
    /// The view model of the discount recommendation window (DiscountRecommendedMain): the order
    /// on the left, the promotions on the right (DiscountRecommendedRightViewModel). Held in no
    /// part: written from the window's code-behind.
    /// </summary>
    public class DiscountRecommendedMainViewModel : Bindable
    {
        public DiscountRecommendedMainViewModel(V_Ticket ticket)
        {
            Ticket = ticket;
            DiscountRecommendedRightViewModel = new DiscountRecommendedRightViewModel(ticket);
        }

        /// <summary>The order the promotions are listed for.</summary>
        public V_Ticket Ticket { get; private set; }

        public DiscountRecommendedRightViewModel DiscountRecommendedRightViewModel { get; private set; }

        /// <summary>
        /// Printing the recommendation: no part holds its print template, so the cashier is told
        /// it cannot be printed.
        /// </summary>
        public void Print()
        {
            AppMessageBox.Show("优惠推荐打印不可用".Localize());
        }
    }

    /// <summary>
    /// The promotions side of the recommendation window. The checkout library holds no
    /// recommendation (ranking of alternatives) in any part, so LoadPromotion lists the store's
    /// promotion rules in force now, by end date.
    /// </summary>
    public class DiscountRecommendedRightViewModel : Bindable
    {
        private List<PromotionRule> promotions = new List<PromotionRule>();

        public DiscountRecommendedRightViewModel(V_Ticket ticket)
        {
            Ticket = ticket;
        }

        public V_Ticket Ticket { get; private set; }

        public List<PromotionRule> Promotions
        {
            get { return promotions; }
            private set { promotions = value; RaiseNotifyPropertyChanged("Promotions"); }
        }

        /// <summary>Reads the promotion rules in force now (run off the UI thread by the window).</summary>
        public void LoadPromotion()
        {
            var now = DateTime.Now;
            var repository = ObjectsContainer.GetObject<IPromotionRuleRepository>(false);
            var rules = repository?.GetAllPromotionRule() ?? Enumerable.Empty<PromotionRule>();
            Promotions = rules.Where(o => o.StartDateTime <= now && now <= o.EndDateTime).OrderBy(o => o.EndDateTime).ToList();
        }
    }
}
