using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.TicketModule.ViewModels
{
    /// <summary>
    /// One row of the return screen (TicketReturnPartialProductViewModel.ReturnedProducts): a sold
    /// line ("product", or "package_item" for a packaging line) or a fee still refundable
    /// ("tax_fee", "service_fee", "shipping_fee", "meal_fee"), with what may still be returned and
    /// what the cashier returns. The amount of a partial return is the remaining amount shared by
    /// quantity; returning all that is left refunds all that is left. Held in no part; written from
    /// its callers (TicketReturnPartialProductViewModel, TicketReplaceProductViewModel and the return
    /// pages).
    /// </summary>
    internal class ReturnedProductInfoViewModel : Bindable
    {
        private int _number;
        private decimal _returnedQuantity;
        private decimal _returnableQuantity;
        private decimal _totalReturnedAmount;
        private decimal _originTotalReturnedAmount;
        private decimal _remainedAmount;
        private decimal _remainedOriginAmount;

        /// <summary>
        /// A sold line of the ticket; its returnable part comes from the server's refund
        /// information (UpdateRefundInfo).
        /// </summary>
        public ReturnedProductInfoViewModel(TicketItemViewModel3 ticketItemViewModel)
        {
            TicketItemViewModel = ticketItemViewModel ?? throw new ArgumentNullException(nameof(ticketItemViewModel));
            var ticketItem = ticketItemViewModel.TicketItem;
            Type = ticketItemViewModel.IsPackageItem ? "package_item" : "product";
            TicketPackageItemId = ticketItemViewModel.IsPackageItem ? ticketItemViewModel.SourcePackageItemId : 0;
            Name = ticketItem?.Name;
            SellQuantity = Math.Abs(ticketItem?.Quantity ?? 0M);
            // Until the server says otherwise, what is not yet returned may be returned.
            SetReturnable(Math.Max(0M, SellQuantity - (ticketItemViewModel.ReturnQuantity ?? 0M)),
                Math.Max(0M, (ticketItem?.TotalAmount ?? 0M) - (ticketItemViewModel.ReturnTotalAmount ?? 0M)), null);
        }

        /// <summary>
        /// A fee of the ticket that is still refundable, read from the remaining fees the server
        /// reports.
        /// </summary>
        public ReturnedProductInfoViewModel(string type, ValidateTicketResponseModel.RemainTicketRemark remainTicketRemark)
        {
            if (remainTicketRemark == null)
            {
                throw new ArgumentNullException(nameof(remainTicketRemark));
            }
            Type = type;
            switch (type)
            {
                case "tax_fee":
                    Name = LocalizeExtensions.Localize("税费");
                    SellQuantity = 1M;
                    SetReturnable(1M, remainTicketRemark.remainedTaxFee ?? 0M, remainTicketRemark.remainedTaxFeeOrign);
                    break;
                case "service_fee":
                    Name = LocalizeExtensions.Localize("服务费");
                    SellQuantity = 1M;
                    SetReturnable(1M, remainTicketRemark.remainedServiceFee ?? 0M, remainTicketRemark.remainedServiceFeeOrign);
                    break;
                case "shipping_fee":
                    Name = LocalizeExtensions.Localize("配送费");
                    SellQuantity = 1M;
                    SetReturnable(1M, remainTicketRemark.remainedShippingFee ?? 0M, remainTicketRemark.remainedShippingFeeOrign);
                    break;
                case "meal_fee":
                    Name = LocalizeExtensions.Localize("餐位费");
                    var mealFee = remainTicketRemark.remainTicketMealFee;
                    SellQuantity = mealFee?.sourceQuantity ?? 0M;
                    SetReturnable(mealFee?.remainedQuantity ?? 0M, mealFee?.remainedTotalMealFee ?? 0M, null);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        /// <summary>
        /// "product", "package_item" or the fee's kind.
        /// </summary>
        public string Type { get; private set; }

        public string Name { get; private set; }

        public TicketItemViewModel3 TicketItemViewModel { get; private set; }

        /// <summary>
        /// The server's id of the sold line (0 until the refund information names it).
        /// </summary>
        public long TicketItemId { get; private set; }

        public long TicketPackageItemId { get; private set; }

        /// <summary>
        /// Whether the line was paid with a pass product (times card).
        /// </summary>
        public bool ConsumeByPassPayment { get; private set; }

        public int Number
        {
            get { return _number; }
            set
            {
                _number = value;
                RaiseNotifyPropertyChanged("Number");
            }
        }

        /// <summary>
        /// Quantity sold on the ticket.
        /// </summary>
        public decimal SellQuantity { get; private set; }

        /// <summary>
        /// Quantity that may still be returned.
        /// </summary>
        public decimal ReturnableQuantity
        {
            get { return _returnableQuantity; }
            private set
            {
                _returnableQuantity = value;
                RaiseNotifyPropertyChanged("ReturnableQuantity");
                RaiseNotifyPropertyChanged("AllowReturnProduct");
            }
        }

        public bool AllowReturnProduct
        {
            get { return ReturnableQuantity > 0M; }
        }

        /// <summary>
        /// Quantity the cashier returns; the refund amounts follow it.
        /// </summary>
        public decimal ReturnedQuantity
        {
            get { return _returnedQuantity; }
            set
            {
                _returnedQuantity = value;
                RaiseNotifyPropertyChanged("ReturnedQuantity");
                UpdateReturnedAmount();
            }
        }

        public decimal TotalReturnedAmount
        {
            get { return _totalReturnedAmount; }
            private set
            {
                _totalReturnedAmount = value;
                RaiseNotifyPropertyChanged("TotalReturnedAmount");
            }
        }

        /// <summary>
        /// The refunded amount before discounts (fees carry their original amount).
        /// </summary>
        public decimal OriginTotalReturnedAmount
        {
            get { return _originTotalReturnedAmount; }
            private set
            {
                _originTotalReturnedAmount = value;
                RaiseNotifyPropertyChanged("OriginTotalReturnedAmount");
            }
        }

        /// <summary>
        /// Takes what the server still allows for the line. Lines of one product (or one package
        /// item) share the remaining quantity in list order, each taking at most what it sold,
        /// and the remaining amount by quantity, the last one the rest.
        /// </summary>
        public void UpdateRefundInfo(IEnumerable<ReturnedProductInfoViewModel> returnedProducts, ValidateTicketResponseModel refundTicketInfo)
        {
            var refundInfos = refundTicketInfo?.refundInfos;
            var productUid = TicketItemViewModel?.TicketItem?.ProductUId.ToString() ?? string.Empty;
            decimal remainedQuantity;
            decimal remainedAmount;
            if (Type == "product")
            {
                var items = refundInfos?.RefundItems?.Where(o => string.Equals(o.productUid, productUid, StringComparison.InvariantCultureIgnoreCase)).ToList();
                var ownItem = items?.FirstOrDefault(o => o.ticketItemUId == TicketItemViewModel.TicketItem.UId.ToString());
                var refundItem = ownItem ?? items?.FirstOrDefault();
                if (refundItem == null)
                {
                    SetReturnable(0M, 0M, null);
                    return;
                }
                long ticketItemId;
                TicketItemId = long.TryParse(refundItem.ticketItemId, out ticketItemId) ? ticketItemId : 0L;
                ConsumeByPassPayment = refundItem.isCustomerPassProduct;
                remainedQuantity = refundItem.remainedQuantity;
                remainedAmount = refundItem.remainedTotalAmount;
                // Matched by product only: the lines of that product share it.
                if (ownItem == null)
                {
                    Share(returnedProducts.Where(o => o.Type == Type && o.TicketItemViewModel?.TicketItem?.ProductUId.ToString() == productUid), ref remainedQuantity, ref remainedAmount);
                }
            }
            else if (Type == "package_item")
            {
                var refundItem = refundInfos?.RefundPackageItems?.FirstOrDefault(o => string.Equals(o.ticketPackageItemId, TicketPackageItemId.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    ?? refundInfos?.RefundPackageItems?.FirstOrDefault(o => string.Equals(o.productUid, productUid, StringComparison.InvariantCultureIgnoreCase));
                if (refundItem == null)
                {
                    SetReturnable(0M, 0M, null);
                    return;
                }
                remainedQuantity = refundItem.remainedQuantity;
                remainedAmount = refundItem.remainedTotalAmount;
            }
            else
            {
                return;
            }
            SetReturnable(Math.Min(SellQuantity, remainedQuantity), remainedAmount, null);
        }

        /// <summary>
        /// Leaves in remainedQuantity/remainedAmount this row's share after the rows listed before
        /// it took theirs.
        /// </summary>
        private void Share(IEnumerable<ReturnedProductInfoViewModel> sameRows, ref decimal remainedQuantity, ref decimal remainedAmount)
        {
            var unitAmount = remainedQuantity > 0M ? remainedAmount / remainedQuantity : 0M;
            var rows = sameRows.OrderBy(o => o.Number).ToList();
            foreach (var row in rows)
            {
                var quantity = Math.Min(row.SellQuantity, remainedQuantity);
                var isLast = row == rows.Last() || quantity == remainedQuantity;
                var amount = isLast ? remainedAmount : Math.Round(unitAmount * quantity, 2);
                if (row == this)
                {
                    remainedQuantity = quantity;
                    remainedAmount = amount;
                    return;
                }
                remainedQuantity -= quantity;
                remainedAmount -= amount;
            }
        }

        private void SetReturnable(decimal returnableQuantity, decimal remainedAmount, decimal? remainedOriginAmount)
        {
            ReturnableQuantity = Math.Max(0M, returnableQuantity);
            _remainedAmount = remainedAmount;
            _remainedOriginAmount = remainedOriginAmount ?? remainedAmount;
            UpdateReturnedAmount();
        }

        private void UpdateReturnedAmount()
        {
            if (ReturnedQuantity <= 0M || ReturnableQuantity <= 0M)
            {
                TotalReturnedAmount = 0M;
                OriginTotalReturnedAmount = 0M;
                return;
            }
            if (ReturnedQuantity >= ReturnableQuantity)
            {
                TotalReturnedAmount = _remainedAmount;
                OriginTotalReturnedAmount = _remainedOriginAmount;
                return;
            }
            TotalReturnedAmount = Math.Round(_remainedAmount / ReturnableQuantity * ReturnedQuantity, 2);
            OriginTotalReturnedAmount = Math.Round(_remainedOriginAmount / ReturnableQuantity * ReturnedQuantity, 2);
        }
    }
}
