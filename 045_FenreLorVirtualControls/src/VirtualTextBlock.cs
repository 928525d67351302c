/*
 * A virtual control that draws one text string in its display rectangle, with the text, font,
 * alignment and wrapping held as WPF dependency properties. Drawing picks a theme color for the
 * enabled or disabled state and paints through OnPaintText. OnMeasure keeps the offered size,
 * while OnMeasureAutoSize measures the text for callers that want a size that fits it. The file
 * also declares the layout modes that VirtualPanel switches on and the auto-size modes.
 */
using DevAge.Drawing;
using FenreLor.Themes;
using System;
using System.Drawing;
using System.Windows;
namespace FenreLor.VirtualControls
{
    [Serializable]
    public class VirtualTextBlock : BaseVirtualControl
    {
        public VirtualTextBlock()
        {
            this.Enabled = true;
            this.WrapToLine = true;
        }

        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(VirtualTextBlock), new PropertyMetadata(""));

        /// <summary>
        /// The default Font is created once, when the type is initialized, and is shared by every
        /// text block that never sets TextFont.
        /// </summary>
        public static DependencyProperty TextFontProperty = DependencyProperty.Register("TextFont", typeof(Font), typeof(VirtualTextBlock), new PropertyMetadata(new Font("微软雅黑", 16f, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel)));

        public static DependencyProperty WrapToLineProperty = DependencyProperty.Register("WrapToLine", typeof(bool), typeof(VirtualTextBlock), new PropertyMetadata(true));

        public static DependencyProperty TextAlignProperty = DependencyProperty.Register("TextAlign", typeof(ContentAlignment), typeof(VirtualTextBlock), new PropertyMetadata(ContentAlignment.TopLeft));

        public bool WrapToLine
        {
            get { return (bool)this.GetValue(WrapToLineProperty); }
            set { this.SetValue(WrapToLineProperty, value); }
        }

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        public Font TextFont
        {
            get { return (Font)this.GetValue(TextFontProperty); }
            set { this.SetValue(TextFontProperty, value); }
        }

        public ContentAlignment TextAlign
        {
            get { return (ContentAlignment)this.GetValue(TextAlignProperty); }
            set { this.SetValue(TextAlignProperty, value); }
        }

        public override void OnDraw(GraphicsCache graphics, RectangleF scrollDisplayArea, RectangleF panelArea)
        {
            base.OnDraw(graphics, scrollDisplayArea, panelArea);
            OnDrawText(graphics, this.DisplayVirtualRectangle);
        }

        protected virtual void OnDrawText(GraphicsCache graphics, RectangleF area)
        {
            // The theme key depends on Enabled and is looked up with this control's Style, with
            // Control.DefaultForeColor passed as the fallback.
            var color = this.Enabled ? ThemeManager.GetColor("ForeColor", this.Style,
               System.Windows.Forms.Control.DefaultForeColor) :
               ThemeManager.GetColor("ForeColor.Disabled", this.Style,
              System.Windows.Forms.Control.DefaultForeColor);

            // OnMeasureAutoSize builds the same flags from TextAlign and WrapToLine, so measured
            // text and drawn text wrap alike.
            this.OnPaintText(graphics, area, this.Text, this.TextFont, color,
                FenreLor.Drawing.MetroPaint.GetTextFormatFlags(this.TextAlign, this.WrapToLine));
        }

        protected internal override void OnMeasure(System.Drawing.SizeF measureSizeInPanel, VirtualPanelLayoutMode panelLayoutMode)
        {
            // Keeps the offered size unchanged; fitting the size to the text happens only through
            // OnMeasureAutoSize.
            this.ActualSize = measureSizeInPanel;
        }

        /// <summary>
        /// measureSizeInPanel is the proposed size given to TextRenderer.MeasureText, which limits
        /// the width available for wrapping. The result is then clamped by LimitSizeInMinMaxRange.
        /// </summary>
        public SizeF OnMeasureAutoSize(System.Drawing.SizeF measureSizeInPanel)
        {
            SizeF newSize;
            // GrowAndShrink returns the measured text size. GrowOnly, also used for any other
            // value, takes the larger of the current Size and the text size in each dimension. Both
            // results pass through the Min/Max limits. A Size of 100x30 and text measuring 120x20
            // give 120x30.
            switch(this.AutoSizeMode)
            {
                case AutoSizeMode.GrowAndShrink:
                    newSize = (SizeF)(System.Windows.Forms.TextRenderer.MeasureText(this.Text, this.TextFont, measureSizeInPanel.ToSize(),
                        FenreLor.Drawing.MetroPaint.GetTextFormatFlags(this.TextAlign, this.WrapToLine)));
                    break;
                case AutoSizeMode.GrowOnly:
                default:
                    newSize = (SizeF)(System.Windows.Forms.TextRenderer.MeasureText(this.Text, this.TextFont, measureSizeInPanel.ToSize(),
                       FenreLor.Drawing.MetroPaint.GetTextFormatFlags(this.TextAlign, this.WrapToLine)));
                    newSize = new SizeF(Math.Max(newSize.Width, this.Size.Width), Math.Max(newSize.Height, this.Size.Height));
                    break;
            }

            return LimitSizeInMinMaxRange(newSize);
        }
    }

    [Serializable]
    public enum VirtualPanelLayoutMode
    {
        /// <summary>
        /// This is the first member, so it is the value of VirtualPanel.VirtualPanelLayoutMode
        /// until that is set, and a new panel wraps its children.
        /// </summary>
        FlowWrapContents,
        Fixed,
        FlowVertical,
        FlowHorizontal,
        Grid,
    }

    /// <summary>
    /// Chooses how OnMeasureAutoSize combines the measured text size with the current Size.
    /// </summary>
    public enum AutoSizeMode
    {
        GrowAndShrink,
        GrowOnly
    }
}
