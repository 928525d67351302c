/*
 * Holds plain data for RFID checking and item display. RFIDCheckModel pairs a count of read RFID
 * tags with a product extension key. ItemViewModel carries one product row for data binding, and
 * it raises change notification only when Quantity is set. Because of that, a bound quantity
 * refreshes live, while the other fields have to be filled before the row is displayed.
 */
using NPOI.SS.Formula.Functions;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using System.Windows.Media;

namespace PeltaLin.ExtDeviceModule
{
    internal class RFIDCheckModel
    {
        /// <summary>
        /// 读取到的RFID数量
        /// </summary>
        internal long TicketCount { get; set; }
        /// <summary>
        /// 对应当前的商品扩展码
        /// </summary>
        internal string ExtKey { get; set; }
    }

    public class ItemViewModel : Bindable
    {
        private decimal quantity;

        public string Barcode { get; set; }

        public long ProductUid { get; set; }

        public string ProductName { get; set; }

        public string ColorAndRule { get; set; }

        public string SellPriceString { get; set; }

        public string ExtKey { get; set; }

        /// <summary>
        /// 销售数量
        /// </summary>
        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                // Raises the notification on every assignment, even when the value has not
                // changed.
                RaiseNotifyPropertyChanged("Quantity");
            }
        }

        /// <summary>
        /// 商品图片路径
        /// </summary>
        public ImageSource ProductImage { get; set; }
        /// <summary>
        /// 商品图片自定义路径
        /// </summary>
        public string ProductImagePath { get; set; }
    }
}
