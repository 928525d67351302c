/*
 * A product node for the fresh AI product selector: after the base click handling, both the info
 * click and the image click upload user-sourced data for this product, together with the
 * selector's current scan image.
 */
using System;
using System.Windows;

using PeltaLin.Domain.Objects;

namespace PeltaLin.ProductModule.ViewModels.ProductNode
{
    class FreshAiProductNodeViewModel : ProductNodeViewModel
    {
        public FreshAiProductNodeViewModel(Product product, FreshAiProductSeletor aiProductSelector, Guid batchId) : base(product, aiProductSelector)
        {
            this.batchId = batchId;
            this.freshAiProductSeletor = aiProductSelector;
        }

        private Guid batchId;
        private FreshAiProductSeletor freshAiProductSeletor;

        /// <summary>
        /// 商品矩形尺寸
        /// </summary>
        public Rect ProductRect { get; set; }

        protected override void OnProductInfoClick(object state)
        {
            base.OnProductInfoClick(state);
            // Runs after the base handler, so the upload follows whatever the base click does, and
            // it is marked as coming from the user.
            this.freshAiProductSeletor.FreshUploadData(ProductDataSourceTypeEnum.User, product, this.freshAiProductSeletor.ScanResult.ScanImageData);
        }

        protected override void OnImageEntryClick(object state)
        {
            base.OnImageEntryClick(state);
            this.freshAiProductSeletor.FreshUploadData(ProductDataSourceTypeEnum.User, product, this.freshAiProductSeletor.ScanResult.ScanImageData);
        }
    }
}
