/*
 * Wraps one label-price-tag promotion rule for a selectable list. Its id and name are read
 * straight from the wrapped rule, and the selection and visibility flags raise change
 * notifications for bindings.
 */
using PeltaLin.Core;

namespace PeltaLin.LabelPriceTagModule
{
	public class PromotionItemViewModel : Bindable
	{
		private bool isSelected;

        /// <summary>
        /// Uid and Name read this rule without a null check, so it must be set before either is
        /// bound or read.
        /// </summary>
        internal PromotionRuleLabelPriceTag CurrPromotionRule
        {
            get;
            set;
        }

        public long Uid
        {
            get
            {
                return CurrPromotionRule.UId;
            }
        }

        public string Name
        {
            get
            {
                return CurrPromotionRule.Name;
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                this.isSelected = value;
                base.RaiseNotifyPropertyChanged("IsSelected");                
            }
        }

        /// <summary>
        /// Setting this property directly raises no change notification; use SetIsVisibility when
        /// bound views need to refresh.
        /// </summary>
        public bool IsVisibility
        {
            get;
            set;
        }

        internal void SetIsVisibility(bool isVisibility)
        {
            IsVisibility = isVisibility;
            base.RaiseNotifyPropertyChanged("IsVisibility");
        }
	}
}
