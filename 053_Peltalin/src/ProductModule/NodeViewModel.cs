/*
 * Base view model for one tile in a product selector. It holds the bindable display fields and
 * binds two commands to virtual click hooks, which subclasses override to report a selection to an
 * IProductHandler. Until a value is set on the node itself, the handler and function entry are
 * read live from the owning selector, so a node follows later changes on that selector. Subclasses
 * often write the protected fields directly during construction, which raises no change
 * notifications.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.ProductModule
{
    public class NodeViewModel : Bindable
    {
        protected ProductSelector productSelector;

        private ProductType productType;

        protected string productName;

        protected decimal sellPrice;

        protected string productImagePath;

        private IProductHandler productHandler;

        /// <summary>
        /// Null means "not set on this node"; while it stays null, FunctionEntry reads the
        /// selector's value.
        /// </summary>
        private ProductSelectorFunctionEntry? functionEntry = null;

        public virtual IViewCommand ImageEntryCommand
        {
            get;
            private set;
        }

        public virtual IViewCommand ProductSelectCommand
        {
            get;
            private set;
        }

        public string Barcode
        {
            get;
            set;
        }

        public ProductType ProductType
        {
            get
            {
                return this.productType;
            }
            set
            {
                this.productType = value;
                // Raises the notification on every set, with no comparison against the old value.
                base.RaiseNotifyPropertyChanged("ProductType");
            }
        }

        public string ProductName
        {
            get
            {
                return this.productName;
            }
            set
            {
                base.RaiseNotifyPropertyChanged<string>(ref this.productName, value, "ProductName");
            }
        }

        public decimal SellPrice
        {
            get
            {
                return this.sellPrice;
            }
            set
            {
                base.RaiseNotifyPropertyChanged<decimal>(ref this.sellPrice, value, "SellPrice");
            }
        }

        public string ProductImagePath
        {
            get
            {
                return this.productImagePath;
            }
            set
            {
                base.RaiseNotifyPropertyChanged<string>(ref this.productImagePath, value, "ProductImagePath");
            }
        }

        public IProductHandler ProductHandler
        {
            get
            {
                IProductHandler result;
                // A handler set on the node wins. Otherwise the selector's handler is used, and
                // the result is null when neither exists.
                if (this.productHandler == null && this.productSelector != null)
                {
                    result = this.productSelector.Handler;
                }
                else
                {
                    result = this.productHandler;
                }
                return result;
            }
            set
            {
                this.productHandler = value;
            }
        }

        public ProductSelector Selector
        {
            get
            {
                return this.productSelector;
            }
        }

        public ProductSelectorFunctionEntry FunctionEntry
        {
            get
            {
                ProductSelectorFunctionEntry result;
                if (this.functionEntry == null && this.productSelector != null)
                {
                    result = this.productSelector.FunctionEntry;
                }
                else
                {
                    // With no local value and no selector, GetValueOrDefault yields the enum's
                    // zero value.
                    result = this.functionEntry.GetValueOrDefault();
                }
                return result;
            }
            set
            {
                // Once assigned, the node ignores the selector's FunctionEntry for good, because
                // nothing resets the field to null.
                this.functionEntry = new ProductSelectorFunctionEntry?(value);
            }
        }

        protected NodeViewModel(ProductSelector productSelector, ProductType productType)
        {
            this.productSelector = productSelector;
            // Both commands reach the virtual hooks. The base hooks do nothing, so a plain
            // NodeViewModel reacts to no clicks.
            this.ImageEntryCommand = new ActionCommand(new Action<object>(this.OnImageEntryClick));
            this.ProductSelectCommand = new ActionCommand(new Action<object>(this.OnProductSelected));
            this.productType = productType;
        }

        /// <summary>
        /// Public entry point used by the select command and by code such as a scan handler. The
        /// state argument is passed through unchanged and may carry a BarcodeInfo.
        /// </summary>
        public virtual void OnProductSelected(object state)
        {
            this.OnProductInfoClick(state);
        }

        protected virtual void OnProductInfoClick(object state)
        {
        }

        protected virtual void OnImageEntryClick(object state)
        {
        }
    }
}
