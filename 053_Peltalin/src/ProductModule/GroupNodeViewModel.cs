/*
 * Base view model for a selectable group in the product selector, such as a category, tag or combo
 * group. It holds the display text, falling back to a localized default when that text is null or
 * empty, and the selection flag. Setting IsSelected to true calls OnSelect, which hands the node
 * to the owning ProductCategorySelector on a background task unless it is already the selected
 * group. HasChild and IsChildNode default to false, and subclasses override them to steer how
 * subcategories load.
 */
using System.Threading.Tasks;
using PeltaLin.Core;
namespace PeltaLin.ProductModule
{
    /// <summary>
    /// 产品组节点, 主要用来区分类目查询与标签查询
    /// </summary>
    public abstract class GroupNodeViewModel : Bindable
    {
        protected bool isSelected = false;
        protected ProductCategorySelector productCategorySelector;

        private string displayText; //窗口上显示的类目名称
        /// <summary>
        /// Resolved once for the type and used for any null or empty display text.
        /// </summary>
        private readonly static string DEFAULT_CATEGORY_NAME = LocalizeExtensions.Localize("Key_未知分类节点", "未知分类");

        protected GroupNodeViewModel(ProductCategorySelector productCategorySelector)
        {
            this.productCategorySelector = productCategorySelector;
        }
        protected GroupNodeViewModel(string displayText, ProductCategorySelector productCategorySelector) : this(productCategorySelector)
        {
            if (string.IsNullOrEmpty(displayText))
            {
                displayText = DEFAULT_CATEGORY_NAME;   
            }
            this.displayText = displayText;            
        }


        /// <summary>
        /// 类目显示的文字
        /// </summary>
        public string DisplayText
        {
            get
            {
                return displayText;
            }
            set
            {
                this.displayText = value;
                RaiseNotifyPropertyChanged(ref displayText, value, "DisplayText");
            }
        }

        /// <summary>
        /// 当类目选中时. 更新对应分类的商品图片列表
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                RaiseNotifyPropertyChanged(ref isSelected, value, "IsSelected");
                // Only a true value starts loading; clearing the flag only raises the change
                // notification.
                if (isSelected)
                {
                    this.OnSelect();
                }
            }
        }
        public virtual bool HasChild
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsChildNode
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Raises IsSelected again without changing it, so that bound views re-read the current
        /// state.
        /// </summary>
        internal void RefreshState()
        {
            RaiseNotifyPropertyChanged("IsSelected");
        }

        public virtual void OnSelect()
        {
            if (productCategorySelector == null)
            {
                return;
            }
            // Skips reloading products when this node is already the selector's current group.
            if (productCategorySelector.GroupNodeSelected == this)
            {
                return;
            }
            // The selector's reloading runs on a thread-pool task, not on the thread that set
            // IsSelected.
            Task.Factory.StartNew(() => productCategorySelector.OnGroupNodeSelected(this));
        }
    }
}
