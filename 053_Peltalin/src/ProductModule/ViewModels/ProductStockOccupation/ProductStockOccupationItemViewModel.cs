using PeltaLin.Core;
using PeltaLin.ProductModule.Models;
using PosTouch;
using System;

namespace PeltaLin.ProductModule.ViewModels.ProductStockOccupation
{
    /// <summary>
    /// One row of a product's stock-reservation history; the Str properties turn the numeric codes
    /// into display text.
    /// </summary>
    class ProductStockOccupationItemViewModel : Bindable
    {
        private SProduct product;
        private decimal? occupiedQuantity;
        private short? operationType;
        private short? orderType;
        private string orderSn;
        private DateTime? createDatetime;
        private decimal stockChangeNum;

        /// <summary>
        /// Both codes are set at construction because the Str properties read them.
        /// </summary>
        public ProductStockOccupationItemViewModel(short? operationType, short? orderType)
        {
            this.OperationType = operationType;
            this.OrderType = orderType;
        }

        public SProduct Product
        {
            get => product; set
            {
                product = value;
                RaiseNotifyPropertyChanged("Product");
            }
        }
        public decimal? OccupiedQuantity
        {
            get => occupiedQuantity; set
            {
                occupiedQuantity = value;
                RaiseNotifyPropertyChanged("OccupiedQuantity");
            }
        }
        public short? OperationType
        {
            get => operationType; set
            {
                operationType = value;
                RaiseNotifyPropertyChanged("OperationType");
            }
        }
        /// <summary>
        /// 0 is a reservation and 1 a release; any other value, including null, shows an empty
        /// string.
        /// </summary>
        public string StrOperationType
        {
            get
            {
                string str = "";
                if (operationType == 0)
                {
                    str = "占用".Localize();
                }
                else if (operationType == 1)
                {
                    str = "解除".Localize();
                }

                return str;
            }
        }

        public short? OrderType
        {
            get => orderType; set
            {
                orderType = value;
                RaiseNotifyPropertyChanged("OrderType");
            }
        }
        /// <summary>
        /// Known codes are 0, 1, 2, 3 and 100; anything else or null shows empty.
        /// </summary>
        public string StrOrderType
        {
            get
            {
                string str = "";
                if (orderType == 0)
                {
                    str = "网单".Localize();
                }
                else if (orderType == 1)
                {
                    str = "调货单".Localize();
                }
                else if (orderType == 2)
                {
                    str = "线上订货商城".Localize();
                }
                else if (orderType == 3)
                {
                    str = "自助单".Localize();
                }
                else if (orderType == 100)
                {
                    str = "店内单".Localize();
                }
                return str;
            }
        }

        public string OrderSn
        {
            get => orderSn; set
            {
                orderSn = value;
                RaiseNotifyPropertyChanged("OrderSn");
            }
        }
        public DateTime? CreateDatetime
        {
            get => createDatetime; set
            {
                createDatetime = value;
                RaiseNotifyPropertyChanged("CreateDatetime");
            }
        }
        public decimal StockChangeNum
        {
            get => stockChangeNum; set
            {
                stockChangeNum = value;
                RaiseNotifyPropertyChanged("StockChangeNum");
            }
        }
    }
}
