using System;
using cn.dalrerio.peltalin.checkout.domain;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A promotion the checkout matched (or nearly matched) to the basket, with the title shown for
    /// it and whether it is listed for the cashier.
    /// </summary>
    [Serializable]
    public class PromotionMatch
    {
        public PromotionRule PromotionRule { get; set; }

        public string Title { get; set; }

        public bool Display { get; set; }

        /// <summary>
        /// The title, or the rule's name when no title was given.
        /// </summary>
        public string GetTitle()
        {
            return string.IsNullOrEmpty(Title) ? PromotionRule?.Name : Title;
        }

        public bool IsDisplay()
        {
            return Display;
        }
    }
}
