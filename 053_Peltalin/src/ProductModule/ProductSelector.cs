/*
 * Common base for product selectors. It holds the handler and function entry that its nodes fall
 * back to, plus a bindable tile size read from the system settings.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.ProductModule.Models;

namespace PeltaLin.ProductModule
{
    public abstract class ProductSelector : Bindable
    {
        private ProductNodeSizeMode itemSize;

        public virtual IProductHandler Handler
        {
            get;
            set;
        }

        public virtual ProductSelectorFunctionEntry FunctionEntry
        {
            get;
            set;
        }

        public void RefreshItemSize()
        {
            int num;
            // A missing setting defaults to "1", and unparsable text also becomes 1. The integer
            // is then cast without a range check, so "3" becomes (ProductNodeSizeMode)3 whether or
            // not that member is defined.
            if (!int.TryParse(ObjectsContainer.GetObject<ISystemSettingRepository>(false).GetValue(SystemSettingKey.ProductSize, "1"), out num))
            {
                num = 1;
            }
            this.ItemSize = (ProductNodeSizeMode)num;
        }

        public ProductNodeSizeMode ItemSize
        {
            get
            {
                return this.itemSize;
            }
            set
            {
                base.RaiseNotifyPropertyChanged<ProductNodeSizeMode>(ref this.itemSize, value, "ItemSize");
            }
        }
    }
}
