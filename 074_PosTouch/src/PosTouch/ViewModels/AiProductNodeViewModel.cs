/*
 * Extends the product node view model with plain settable properties for a recognised product's
 * inner rectangle, caption, scan batch, drawing brushes, recognition response and scores.
 */
using PeltaLin.CameraControl;
using PeltaLin.Domain.Objects;
using System;
using System.Windows;
using System.Windows.Media;
using PeltaLin.ProductModule;

namespace PosTouch.ViewModels
{
    public partial class AiProductNodeViewModel : ProductNodeViewModel, IAiInnerRect
    {
        public AiProductNodeViewModel(Product product) : base(product, null) 
        {
            // Caption takes ProductName's value once, here; as a plain auto-property it does not
            // follow later changes to ProductName.
            Caption = ProductName;
        }

        public Rect InnerRect { get; set; }

        public string Caption { get; set; }

        public Guid ScanBatch { get; set; }

        public bool IsDrawCenterImage { get; set; }

        public Brush CtrRectBrush { get; set; }

        public Brush CtrForeground { get; set; }

        public ProductImageRecognitionResponseModel ProductImageRecognitionResponseModel { get; set; }

        public float ScanScore { get; set; }

        public float SettingScanScore { get; set; }
    }
}
