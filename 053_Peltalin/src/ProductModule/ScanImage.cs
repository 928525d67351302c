/*
 * Draws outlined, captioned rectangles over an Image, mapping them from image coordinates given by
 * InnerSize into the control's render area. It fits InnerSize inside RenderSize with one scale and
 * centers the leftover space. InnerRects and InnerSize trigger a re-render when changed. Each
 * rectangle is drawn with a 2-pixel RectBrush pen, and its caption is drawn at its top-left
 * corner.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PeltaLin.ProductModule
{
	public class ScanImage : Image
	{
		public static readonly DependencyProperty InnerRectsProperty = DependencyProperty.Register("InnerRects", typeof(System.Collections.Generic.IEnumerable<ImageInnerRect>), typeof(ScanImage), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty InnerSizeProperty = DependencyProperty.Register("InnerSize", typeof(Size), typeof(ScanImage), new FrameworkPropertyMetadata(new Size(), FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty RectBrushProperty = DependencyProperty.Register("RectBrush", typeof(Brush), typeof(AiProductTaskResult), new PropertyMetadata(Brushes.Green));

		public System.Collections.Generic.IEnumerable<ImageInnerRect> InnerRects
		{
			get
			{
				return (System.Collections.Generic.IEnumerable<ImageInnerRect>)GetValue(InnerRectsProperty);
			}
			set
			{
				SetValue(InnerRectsProperty, value);
			}
		}

		public Size InnerSize
		{
			get
			{
				return (Size)GetValue(InnerSizeProperty);
			}
			set
			{
				SetValue(InnerSizeProperty, value);
			}
		}

		public Brush RectBrush
		{
			get
			{
				return (Brush)GetValue(RectBrushProperty);
			}
			set
			{
				SetValue(RectBrushProperty, value);
			}
		}

		protected override void OnRender(DrawingContext dc)
		{
			base.OnRender(dc);
			if (InnerRects == null)
			{
				return;
			}
			double width = RenderSize.Width;
			double height = RenderSize.Height;
			double width2 = InnerSize.Width;
			double height2 = InnerSize.Height;
			// A zero, infinite or NaN inner size would make the scale ratios meaningless, so
			// nothing is drawn.
			if (width2 == 0.0 || double.IsInfinity(width2) || double.IsNaN(width2))
			{
				return;
			}
			if (height2 == 0.0 || double.IsInfinity(height2) || double.IsNaN(height2))
			{
				return;
			}
			double num = width / width2;
			double num2 = height / height2;
			double num3 = 0.0;
			double num4 = 0.0;
			double num5 = 1.0;
			// The smaller ratio is the scale that fits the whole image, and the spare space on the
			// other axis is split evenly. Example: render size 400x300 and inner size 800x400 give
			// ratios 0.5 and 0.75, so the scale is 0.5. The vertical offset is (300-200)/2 = 50,
			// so rect (100,100,200,100) becomes (50,100,100,50).
			if (num <= num2)
			{
				num4 = (height - height2 * num) / 2.0;
				num5 = num;
			}
			else
			{
				num3 = (width - width2 * num2) / 2.0;
				num5 = num2;
			}
			foreach (ImageInnerRect item in InnerRects)
			{
				Rect rect = item.InnerRect;
				string caption = item.Caption;
				rect.X = rect.X * num5 + num3;
				rect.Y = rect.Y * num5 + num4;
				rect.Width *= num5;
				rect.Height *= num5;
				Pen pen = new Pen(RectBrush, 2.0);
				dc.DrawRectangle(null, pen, rect);
				if (!string.IsNullOrEmpty(caption))
				{
					// Captions use 14-point white text in a localized typeface name and are drawn
					// from the scaled rectangle's top-left corner.
					FormattedText text = new FormattedText(caption, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("微软雅黑".Localize()), 14.0, Brushes.White);
					dc.DrawText(text, rect.Location);
				}
			}
		}
	}
}
