/*
 * Wraps a product as a node in the AI-recognition results. It keeps the scan batch id given at
 * construction, plus a caption, an inner rectangle, brushes for drawing, the recognition response
 * and two scan scores. When the product is removed, it reports the removal to the selector's
 * handler.
 */
using System;
using System.Windows;
using System.Windows.Media;
using PeltaLin.CameraControl;
using PeltaLin.Domain.Objects;
namespace PeltaLin.ProductModule
{
    public class AiProductNodeViewModel: ProductNodeViewModel, IAiInnerRect
    {
        private Guid batchId;
        /// <summary>
        /// Caption starts as the product name taken from the base node. The batch id is kept so
        /// that a removal can be tied back to its scan batch.
        /// </summary>
        public AiProductNodeViewModel(Product product, AiProductSelector aiProductSelector, Guid batchId) : base(product, aiProductSelector)
        {
            this.batchId = batchId;
            Caption = ProductName;
        }

        public Rect InnerRect { get; set; }
        public string Caption { get; set; }
        public bool IsDrawCenterImage { get; set; }
        public Brush CtrRectBrush { get; set; }
        public Brush CtrForeground { get; set; }
        public ProductImageRecognitionResponseModel ProductImageRecognitionResponseModel { get; set; }
        public float ScanScore { get; set; }
        public float SettingScanScore { get; set; }

        internal void OnProductRemoved(object state)
        {
            // With no handler attached, the removal is ignored.
            if (productSelector.Handler == null) return;
            productSelector.Handler.OnRemoved(FunctionEntry, ProductSelectorEntry.AiRecognitionBtn, new AiProductSelectedResult()
            {
                AiScanBatchId = batchId
            });
        }
        internal void OnSelectedItem(object state)
        {
        }
    }
}
