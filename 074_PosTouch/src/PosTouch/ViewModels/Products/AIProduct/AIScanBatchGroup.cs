/*
 * Holds the ticket items recognised in one camera scan batch, identified by ScanBatch and ordered
 * by Sort. It totals their quantities and subtotals each time those totals are read. Deleting the
 * group is handed back to the owning camera view model, which the constructor stores.
 */
namespace PosTouch.ViewModels.Products.AIProduct
{
    using PeltaLin.Domain.Objects;
    using PosTouch.ViewModels.Products;
    using PeltaLin.Core;
    using PosTouch.Views;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class AIScanBatchGroup : BaseWPFViewModel<AIScanBatchGroup>
    {
        /// <summary>
        /// Back-reference to the owning camera view model. The delete command uses it so that the
        /// owner, not this group, removes the batch.
        /// </summary>
        public ProductImageRecognitionCameraViewModel _productImageRecognitionCameraViewModel { get; set; }
        public List<V_TicketItem> ScanBatchTicketItemList { get; set; } = new List<V_TicketItem>();
        public AIScanBatchGroup(ProductImageRecognitionCameraViewModel model)
        {
            this._productImageRecognitionCameraViewModel = model;
        }
        public Guid ScanBatch { get; set; }
        public int Sort { get; set; }
        public decimal TotalNumber
        {
            get
            {
                // A null list totals 0, and an empty list also sums to 0, so callers never get an
                // exception here.
                if (ScanBatchTicketItemList == null) { return 0; }
                return ScanBatchTicketItemList.Sum(t => t.Quantity); ;
            }
        }

        public decimal TotalAmount
        {
            get
            {
                if (ScanBatchTicketItemList == null) { return 0; }
                return ScanBatchTicketItemList.Sum(t => t.Subtotal);
            }
        }
        private bool _isShowPage;

        public bool IsShowPage
        {
            get { return _isShowPage; }
            set
            {
                _isShowPage = value;
                NotifyPropertyChanged(o => o.IsShowPage);
            }
        }
        /// <summary>
        /// A new command is built on every read. A null parameter does nothing. Any other
        /// parameter's string form must parse as a Guid, or Guid.Parse throws FormatException. That
        /// Guid is passed to the owner as the batch to delete.
        /// </summary>
        public IViewCommand DeleteGroupItemCommand => new ActionCommand(obj =>
              {
                  if (obj != null)
                  {
                      Guid batchId = Guid.Parse(obj.ToString());
                      _productImageRecognitionCameraViewModel.DeleteScanBatchGroup(batchId);
                  }
              });
    }
}
