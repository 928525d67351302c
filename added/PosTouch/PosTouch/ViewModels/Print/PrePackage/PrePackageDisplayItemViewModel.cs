using System;
using System.Drawing;
using PeltaLin.Core;

namespace PosTouch.ViewModels.Print.PrePackage
{
    /// <summary>
    /// One field of a pre-package label on the label editor (PrePackageDisplayItemView): its key ("barcode" for
    /// the barcode field), its text, its area in millimetres and on screen, its position and its font (size and
    /// bold). The style popups (PrePackageItemStyleView, PrePackageBarcodeItemStyleView) edit it and close with
    /// CloseCommand.
    /// </summary>
    public class PrePackageDisplayItemViewModel : BaseWinFormViewModel<PrePackageDisplayItemViewModel>
    {
        /// <summary>Screen pixels per millimetre of the label (96 dpi).</summary>
        public const float PixelsPerMillimetre = 96f / 25.4f;

        private string title;
        private decimal tagWidth;
        private decimal tagHeight;
        private float fontSize = 12f;
        private bool isBold;
        private Point itemLocation;

        public PrePackageDisplayItemViewModel(string key, string title, decimal tagWidth, decimal tagHeight)
        {
            Key = key;
            this.title = title;
            this.tagWidth = tagWidth;
            this.tagHeight = tagHeight;
        }

        /// <summary>The label field ("barcode", "name", "price" ...).</summary>
        public string Key { get; private set; }

        public string Title
        {
            get { return title; }
            set { title = value; NotifyPropertyChanged(o => o.Title); }
        }

        /// <summary>区域宽度 (mm)</summary>
        public decimal TagWidth
        {
            get { return tagWidth; }
            set
            {
                tagWidth = value;
                NotifyPropertyChanged(o => o.TagWidth);
                NotifyPropertyChanged(o => o.ItemSize);
            }
        }

        /// <summary>区域高度 (mm)</summary>
        public decimal TagHeight
        {
            get { return tagHeight; }
            set
            {
                tagHeight = value;
                NotifyPropertyChanged(o => o.TagHeight);
                NotifyPropertyChanged(o => o.ItemSize);
            }
        }

        /// <summary>字号 (pixels)</summary>
        public float FontSize
        {
            get { return fontSize; }
            set
            {
                fontSize = value > 0 ? value : fontSize;
                NotifyPropertyChanged(o => o.FontSize);
                NotifyPropertyChanged(o => o.ItemFont);
            }
        }

        /// <summary>文本是否加粗</summary>
        public bool IsBold
        {
            get { return isBold; }
            set
            {
                isBold = value;
                NotifyPropertyChanged(o => o.IsBold);
                NotifyPropertyChanged(o => o.ItemFont);
            }
        }

        /// <summary>The field's area on the editor: its size in millimetres at 96 dpi.</summary>
        public Size ItemSize
        {
            get
            {
                return new Size((int)Math.Round((float)TagWidth * PixelsPerMillimetre), (int)Math.Round((float)TagHeight * PixelsPerMillimetre));
            }
        }

        /// <summary>The field's place on the editor (moved by dragging it).</summary>
        public Point ItemLocation
        {
            get { return itemLocation; }
            set { itemLocation = value; NotifyPropertyChanged(o => o.ItemLocation); }
        }

        public Font ItemFont
        {
            get { return new Font(PeltaLin.LocalizeExtensions.Localize("微软雅黑"), FontSize, IsBold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel); }
        }

        /// <summary>Closes the style popup.</summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    CurrentPage?.PopupViewBack();
                });
            }
        }
    }
}
