/*
 * Paints a RepeaterItem onto a supplied Graphics in three layers: borders, then the image, then
 * the text. DrawControl accepts any Control but paints only a RepeaterItem, and its return value
 * tells the caller whether the control was handled. Image and text positions are first computed
 * from the item's own width and height, then shifted by the clientArea origin. Borders are drawn
 * either as one rounded outline or as up to four straight edges, each of which can be doubled by
 * an inner line.
 */
using System.Drawing;
using System.Windows.Forms;
using PosBar;
namespace PosTouch
{
	internal class RepeaterItemDrawable : IControlDrawable
	{
		/// <summary>
		/// Returns false without drawing when the control is null or not a RepeaterItem, and true
		/// after all three layers are painted.
		/// </summary>
		public bool DrawControl(Graphics g, Control control, Rectangle clientArea)
		{
			RepeaterItem repeaterItem = control as RepeaterItem;
			bool result;
			if (repeaterItem != null)
			{
				// The order sets the stacking: text is drawn last, so it stays on top of the image
				// and the borders.
				this.DrawBorders(g, repeaterItem, clientArea);
				this.DrawImage(g, repeaterItem, clientArea);
				this.DrawString(g, repeaterItem, clientArea);
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
		private void DrawBorders(Graphics gr, RepeaterItem item, Rectangle clientRect)
		{
			int radius = item.Radius;
			Color color = item.BorderColor;
			Color color2 = item.BorderColor2;
			// With AutoBorderColor, both colors come from BackColor instead of BorderColor and
			// BorderColor2; the inner color is replaced only when IsInnerBorder is also set.
			if (item.AutoBorderColor)
			{
				color = Common.GetColorIncreased(item.BackColor, -2, -18, 15);
				if (item.IsInnerBorder)
				{
					color2 = Common.GetColorIncreased(item.BackColor, -2, -2, -12);
				}
			}
			Pen pen = new Pen(color, 0.9f);
			Pen pen2 = new Pen(color2, 0.9f);
			// The rounded outline needs a positive Radius and all four widths positive, and it
			// keeps the 0.9 pen width whatever the Border values are. In every other case the
			// edges are drawn one by one, and Radius only moves their end points.
			if (radius > 0 && item.BorderLeft > 0f && item.BorderTop > 0f && item.BorderRight > 0f && item.BorderBottom > 0f)
			{
				Rectangle rectangle = clientRect;
				int x = rectangle.X;
				int num = rectangle.Y;
				// Subtracting one keeps the right and bottom arcs inside the last pixel column and
				// row. With clientRect 0,0,100,40 and radius 10, the top-right arc box starts at x
				// 89.
				int num2 = rectangle.Width - 1;
				int num3 = rectangle.Height - 1;
				using (System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath())
				{
					// Four quarter arcs run clockwise from the top-left corner; CloseFigure joins
					// them with straight sides. Radius is used as the arc box size.
					graphicsPath.AddArc(x, num, radius, radius, 180f, 90f);
					graphicsPath.AddArc(x + num2 - radius, num, radius, radius, 270f, 90f);
					graphicsPath.AddArc(x + num2 - radius, num + num3 - radius, radius, radius, 0f, 90f);
					graphicsPath.AddArc(x, num + num3 - radius, radius, radius, 90f, 90f);
					graphicsPath.CloseFigure();
					gr.DrawPath(pen, graphicsPath);
				}
			}
			else
			{
				PointF pointF;
				PointF pointF2;
				// GradientBorder replaces the outer pen with a vertical gradient across
				// clientRect, running from a shade derived from BackColor down to BackColor
				// itself.
				if (item.GradientBorder)
				{
					color = Common.GetColorIncreased(item.BackColor, -2, -2, -12);
					System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(clientRect, color, item.BackColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
					pen = new Pen(brush);
				}
				pointF = new PointF((float)clientRect.X, (float)(clientRect.Y + radius));
				pointF2 = new PointF((float)clientRect.X, (float)(clientRect.Y + clientRect.Height - radius));
				// Each edge is drawn only when its width is positive, and the shared pen's width
				// is reset for each edge. When IsInnerBorder is set, a second line in pen2 at the
				// same width is moved inward by that edge's width.
				if (item.BorderLeft > 0f)
				{
					pen.Width = item.BorderLeft;
					gr.DrawLine(pen, pointF, pointF2);
					if (item.IsInnerBorder)
					{
						pen2.Width = item.BorderLeft;
						pointF.X += item.BorderLeft;
						pointF2.X += item.BorderLeft;
						gr.DrawLine(pen2, pointF, pointF2);
					}
				}
				if (item.BorderTop > 0f)
				{
					float num4 = 0f;
					pointF = new PointF((float)(clientRect.X + radius), (float)clientRect.Y + num4);
					pointF2 = new PointF((float)(clientRect.X + clientRect.Width - radius - radius), (float)clientRect.Y + num4);
					pen.Width = item.BorderTop;
					gr.DrawLine(pen, pointF, pointF2);
					if (item.IsInnerBorder)
					{
						pen2.Width = item.BorderTop;
						pointF.X += item.BorderLeft;
						pointF.Y += item.BorderTop;
						pointF2.Y += item.BorderTop;
						gr.DrawLine(pen2, pointF, pointF2);
					}
				}
				if (item.BorderRight > 0f)
				{
					float borderRight = item.BorderRight;
					// The right edge is pulled in by its own width plus radius and starts below
					// the top border. With clientRect 0,0,100,40, radius 0, BorderRight 2 and
					// BorderTop 1, the line runs at x 98 from y 1 to y 40.
					pointF = new PointF((float)(clientRect.X + clientRect.Width) - borderRight - (float)radius, (float)(clientRect.Y + radius) + item.BorderTop);
					pointF2 = new PointF((float)(clientRect.X + clientRect.Width) - borderRight - (float)radius, (float)(clientRect.Y + clientRect.Height - radius - radius));
					pen.Width = item.BorderRight;
					gr.DrawLine(pen, pointF, pointF2);
					if (item.IsInnerBorder)
					{
						pen2.Width = item.BorderRight;
						pointF.X -= item.BorderRight;
						pointF2.X -= item.BorderRight;
						gr.DrawLine(pen2, pointF, pointF2);
					}
				}
				if (item.BorderBottom > 0f)
				{
					float borderBottom = item.BorderBottom;
					// The bottom edge sits BorderBottom above the bottom of clientRect, and its
					// end is shortened by BorderLeft and twice the radius. The inner copy moves up
					// by BorderBottom and is trimmed at each end by the left and right widths.
					pointF = new PointF((float)(clientRect.X + radius), (float)(clientRect.Y + clientRect.Height) - borderBottom);
					pointF2 = new PointF((float)(clientRect.X + clientRect.Width) - (float)radius - (float)radius - item.BorderLeft, (float)(clientRect.Y + clientRect.Height) - borderBottom);
					pen.Width = item.BorderBottom;
					gr.DrawLine(pen, pointF, pointF2);
					if (item.IsInnerBorder)
					{
						pen2.Width = item.BorderBottom;
						pointF.X += item.BorderLeft;
						pointF.Y -= item.BorderBottom;
						pointF2.X -= item.BorderRight;
						pointF2.Y -= item.BorderBottom;
						gr.DrawLine(pen2, pointF, pointF2);
					}
				}
			}
			pen.Dispose();
			pen2.Dispose();
		}
		/// <summary>
		/// The image is drawn at its natural size; nothing is drawn when Image is null.
		/// </summary>
		private void DrawImage(Graphics gr, RepeaterItem item, Rectangle clientRect)
		{
			if (item.Image != null)
			{
				int width = item.Image.Width;
				int height = item.Image.Height;
				Point iamgePoint = this.GetIamgePoint(item, width, height);
				gr.DrawImage(item.Image, new Rectangle(iamgePoint.X + clientRect.X, iamgePoint.Y + clientRect.Y, width, height));
			}
		}
		/// <summary>
		/// Returns the image's corner relative to the item, not to clientRect. ImageOffset is the
		/// gap kept from each edge the image is aligned to, and centered axes ignore it. Example:
		/// an item 120 wide with a 32-wide image, MiddleRight and offset 4, gives x = 84. Centering
		/// uses integer division, so (101 - 32) / 2 = 34. An alignment outside the nine cases
		/// leaves 0,0.
		/// </summary>
		private Point GetIamgePoint(RepeaterItem item, int w, int h)
		{
			int x = 0;
			int y = 0;
			int imageOffset = item.ImageOffset;
			switch (item.ImageAlign)
			{
			case ContentAlignment.BottomLeft:
				x = imageOffset;
				y = VirtualControlExtension.GetHeight(item) - h - imageOffset;
				break;
			case ContentAlignment.BottomCenter:
				x = (VirtualControlExtension.GetWidth(item) - w) / 2;
				y = VirtualControlExtension.GetHeight(item) - h - imageOffset;
				if (item.IsInnerBorder)
				{
					x++;
				}
				break;
			case ContentAlignment.BottomRight:
				x = VirtualControlExtension.GetWidth(item) - w - imageOffset;
				y = VirtualControlExtension.GetHeight(item) - h - imageOffset;
				break;
			case ContentAlignment.MiddleLeft:
				x = imageOffset;
				y = (VirtualControlExtension.GetHeight(item) - h) / 2;
				break;
			case ContentAlignment.MiddleCenter:
				x = (VirtualControlExtension.GetWidth(item) - w) / 2;
				y = (VirtualControlExtension.GetHeight(item) - h) / 2;
				break;
			case ContentAlignment.MiddleRight:
				x = VirtualControlExtension.GetWidth(item) - w - imageOffset;
				y = (VirtualControlExtension.GetHeight(item) - h) / 2;
				break;
			case ContentAlignment.TopLeft:
				x = imageOffset;
				y = imageOffset;
				break;
			case ContentAlignment.TopCenter:
				x = (VirtualControlExtension.GetWidth(item) - w) / 2;
				y = imageOffset;
				break;
			case ContentAlignment.TopRight:
				x = VirtualControlExtension.GetWidth(item) - w - imageOffset;
				y = imageOffset;
				break;
			}
			return new Point(x, y);
		}
		/// <summary>
		/// Empty text draws nothing. The measured width and height are cut to whole pixels, and 4
		/// is taken off the height before the text is placed.
		/// </summary>
		public void DrawString(Graphics gr, RepeaterItem item, Rectangle clientArea)
		{
			if (VirtualControlExtension.GetText(item) != "")
			{
				float width = (float)((int)gr.MeasureString(VirtualControlExtension.GetText(item), item.Font).Width);
				float num = (float)((int)gr.MeasureString(VirtualControlExtension.GetText(item), item.Font).Height - 4);
				// If ShowTextWith is positive and the text is wider than it, the text is centered
				// in a box ShowTextWith wide and as tall as clientArea, starting at clientArea's
				// left edge.
				if ((double)width > (double)item.ShowTextWith && item.ShowTextWith > 0)
				{
					using (StringFormat stringFormat = new StringFormat())
					{
						using (Brush brush = new SolidBrush(item.ForeColor))
						{
							stringFormat.Alignment = StringAlignment.Center;
							stringFormat.LineAlignment = StringAlignment.Center;
							gr.DrawString(VirtualControlExtension.GetText(item), item.Font, brush, new Rectangle(clientArea.X, clientArea.Y, item.ShowTextWith, clientArea.Height), stringFormat);
						}
					}
				}
				else
				{
					// Text at least 10 pixels wider than the item is centered in the whole
					// clientArea. Narrower text is drawn at the point from GetTextPointF, shifted
					// by clientArea's origin, with no layout box.
					if (width >= (float)(VirtualControlExtension.GetWidth(item) + 10))
					{
						using (StringFormat stringFormat2 = new StringFormat())
						{
							using (Brush brush2 = new SolidBrush(item.ForeColor))
							{
								stringFormat2.Alignment = StringAlignment.Center;
								stringFormat2.LineAlignment = StringAlignment.Center;
								gr.DrawString(VirtualControlExtension.GetText(item), item.Font, brush2, clientArea, stringFormat2);
							}
							return;
						}
					}
					PointF textPointF = this.GetTextPointF(item, width, num);
					gr.DrawString(VirtualControlExtension.GetText(item), item.Font, new SolidBrush(item.ForeColor), textPointF.X + (float)clientArea.X, textPointF.Y + (float)clientArea.Y);
				}
			}
		}
		/// <summary>
		/// Returns the text origin relative to the item. Each alignment treats Padding differently:
		/// Middle-left and -right subtract the full vertical padding after centering, MiddleCenter
		/// adds the total padding before halving, and TopCenter subtracts the horizontal padding.
		/// Example: an item 100x40 with w 60, h 12, padding 5 on every side and MiddleCenter gives
		/// x = (100 + 10 - 60) / 2 = 25 and y = (40 + 10 - 12) / 2 = 19.
		/// </summary>
		private PointF GetTextPointF(RepeaterItem item, float w, float h)
		{
			float x = 0f;
			float y = 0f;
			switch (item.TextAlign)
			{
			case ContentAlignment.BottomLeft:
				x = (float)item.Padding.Left;
				y = (float)VirtualControlExtension.GetHeight(item) - h - (float)item.Padding.Bottom;
				break;
			case ContentAlignment.BottomCenter:
				x = ((float)VirtualControlExtension.GetWidth(item) - w) / 2f;
				y = (float)VirtualControlExtension.GetHeight(item) - h - (float)item.Padding.Bottom;
				break;
			case ContentAlignment.BottomRight:
				x = (float)VirtualControlExtension.GetWidth(item) - w - (float)item.Padding.Right;
				y = (float)VirtualControlExtension.GetHeight(item) - h - (float)item.Padding.Bottom;
				break;
			case ContentAlignment.MiddleLeft:
				x = (float)item.Padding.Left;
				y = ((float)VirtualControlExtension.GetHeight(item) - h) / 2f - (float)item.Padding.Vertical;
				break;
			case ContentAlignment.MiddleCenter:
				x = ((float)VirtualControlExtension.GetWidth(item) + (float)item.Padding.Horizontal - w) / 2f;
				y = ((float)VirtualControlExtension.GetHeight(item) + (float)item.Padding.Vertical - h) / 2f;
				break;
			case ContentAlignment.MiddleRight:
				x = (float)VirtualControlExtension.GetWidth(item) - w - (float)item.Padding.Right;
				y = ((float)VirtualControlExtension.GetHeight(item) - h) / 2f - (float)item.Padding.Vertical;
				break;
			case ContentAlignment.TopLeft:
				x = (float)item.Padding.Left;
				y = (float)item.Padding.Top;
				break;
			case ContentAlignment.TopCenter:
				x = ((float)VirtualControlExtension.GetWidth(item) - w) / 2f - (float)item.Padding.Horizontal;
				y = (float)item.Padding.Top;
				break;
			case ContentAlignment.TopRight:
				x = (float)VirtualControlExtension.GetWidth(item) - w - (float)item.Padding.Right;
				y = (float)item.Padding.Top;
				break;
			}
			return new PointF(x, y);
		}
	}
}
