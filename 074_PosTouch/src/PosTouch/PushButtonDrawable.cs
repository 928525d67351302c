/*
 * Renders a PushButton onto a supplied Graphics inside a client rectangle. It can first widen the
 * button to fit its text, then builds a rectangle, ellipse or rounded outline and fills it with a
 * gradient or a solid colour, with an optional left strip. After that it draws the top line,
 * border, check badge, image and finally the text. The layout helpers work in button-local
 * coordinates from GetWidth/GetHeight and add the client area's X and Y as an offset. When
 * BarConfig.Scale is not empty, both image size and image position scale by it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PosBar;
namespace PosTouch
{
    /// <summary>
    /// 基本按钮绘图类。
    /// </summary>
    internal class PushButtonDrawable : IControlDrawable
    {

        /// <summary>
        /// 按钮渲染
        /// </summary>
        /// <param name="g"></param>
        /// <param name="control"></param>
        /// <param name="clientArea"></param>
        public bool DrawControl(Graphics g, Control control, Rectangle clientArea)
        {
            // Any other control type is left to other drawables by returning false.
            if (control is PushButton btn)
            {
                // Client area origin: shapes, lines, badge, image and most text positions below
                // are shifted by it, so drawing lands in the area the caller passed rather than at
                // (0,0).
                int moveX = clientArea.X;
                int moveY = clientArea.Y;
                if (btn.AutoTelescopic)//自动适宜宽度（兼容打折类文字）
                {
                    //operate button width
                    int wide = (int)g.MeasureString(btn.GetText(), btn.Font).Width;
                    if (!string.IsNullOrEmpty(btn.CheckText))
                    {
                        wide += 20;
                    }
                    // Adds 15 pixels of padding to the measured text width, plus 20 more when a
                    // check badge is shown; for example, 60 px of text with CheckText gives
                    // SetWidth(95). This changes the button's stored width during painting, so the
                    // later GetWidth calls in this method and the helpers see the new value, while
                    // clientArea keeps its old width.
                    btn.SetWidth(wide + 15);
                }

                // Offset added to the outline's X and Y and subtracted from the Y of the lower
                // corner arcs.
                int wh = 0;
                int setRudi = btn.Radius;
                // Radii of 3 or less get no anti-aliasing. Larger radii are capped at the button
                // width, so an arc box never exceeds the button, and they turn on high-quality
                // smoothing for the curved edges.
                if (setRudi > 3)
                {
                    if (setRudi > btn.GetWidth())
                        setRudi = btn.GetWidth();
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.InterpolationMode = InterpolationMode.High;
                }
                // Hover colours: OverColor if set, otherwise each gradient colour adjusted by
                // GetColorIncreased with (15, -5, -8). leftColor1 and rightColor1 start as the
                // plain gradient colours, and only the Push case replaces them with this pair.
                Color leftColor = btn.OverColor ?? PosBar.Common.GetColorIncreased(btn.FirstGradualColor, 15, -5, -8);
                Color rightColor = btn.OverColor ?? PosBar.Common.GetColorIncreased(btn.SecondGradualColor, 15, -5, -8);
                Color leftColor1 = btn.FirstGradualColor;
                Color rightColor1 = btn.SecondGradualColor;
                int overMoveW = btn.GetWidth() / 50;//渐变选择偏移量
                switch (MouseAction.None)
                {
                    case MouseAction.Down:
                        wh = 2;
                        break;
                    case MouseAction.Up:
                        wh = 0;
                        leftColor1 = btn.FirstGradualColor;
                        rightColor1 = btn.SecondGradualColor;
                        break;
                    case MouseAction.Push:
                        leftColor1 = leftColor;
                        rightColor1 = rightColor;
                        break;
                }
                // One path serves for both the fill and the border, so the border follows the same
                // corners as the fill.
                GraphicsPath shape = new GraphicsPath();
                Rectangle clientRectangle = new Rectangle(wh + moveX, wh + moveY, clientArea.Width, clientArea.Height);
                // A zero radius gives a plain rectangle covering the whole client size.
                if (setRudi == 0)
                {
                    shape.AddRectangle(clientRectangle);
                }
                else
                {
                    int arcX = clientRectangle.X;
                    int arcY = clientRectangle.Y;
                    int arcWidth = clientRectangle.Width;
                    int arcHeight = clientRectangle.Height;
                    int lineWidth = 1;
                    shape = new GraphicsPath();
                    // When the capped radius equals the width, the button becomes an ellipse. With
                    // a border, the ellipse shrinks by 2 pixels in width and height, which keeps
                    // the stroke drawn on the same path within the area.
                    if (arcWidth == setRudi)
                    {
                        if (btn.Bordered)
                        {
                            arcWidth -= 2;
                            arcHeight -= 2;
                        }
                        shape.AddEllipse(arcX, arcY, arcWidth, arcHeight); //椭圆
                    }
                    else
                    {
                        // Four corner arcs of diameter setRudi, clockwise from top-left; AddArc
                        // joins each new arc to the previous one with a straight line. The right
                        // and bottom arcs are pulled in by lineWidth. For example, X=0, width 100,
                        // height 40 and radius 10 put the top-right arc box at x=89 and the bottom
                        // arcs at y=29.
                        shape.AddArc(arcX, arcY, setRudi, setRudi, 180, 90); //左上边角
                        shape.AddArc(arcX + arcWidth - lineWidth - setRudi, arcY, setRudi, setRudi, 270, 90);//右上
                        shape.AddArc(arcX + arcWidth - lineWidth - setRudi, moveY + arcHeight - lineWidth - wh - setRudi, setRudi, setRudi, 0, 90); //右下
                        shape.AddArc(arcX, moveY + arcHeight - wh - lineWidth - setRudi, setRudi, setRudi, 90, 90); //左下
                    }
                }
                // Closing the figure adds the edge from the last arc back to the first, so the
                // fill and the border form a complete outline.
                shape.CloseFigure();
                // Gradient brushes span clientRectangle rather than the path bounds, so the colour
                // ramp runs across the whole button box whatever the corner shape.
                if (btn.Gradualed)
                {
                    LinearGradientBrush myLgb = null;
                    // GradualAlign maps one-to-one onto LinearGradientMode: CrossingOne to
                    // ForwardDiagonal and CrossingTwo to BackwardDiagonal.
                    switch (btn.GradualAlign)
                    {
                        case GradualMethod.Vertical:
                            myLgb = new LinearGradientBrush(clientRectangle, leftColor1, rightColor1, LinearGradientMode.Vertical);
                            break;
                        case GradualMethod.CrossingTwo:
                            myLgb = new LinearGradientBrush(clientRectangle, leftColor1, rightColor1, LinearGradientMode.BackwardDiagonal);
                            break;
                        case GradualMethod.CrossingOne:
                            myLgb = new LinearGradientBrush(clientRectangle, leftColor1, rightColor1, LinearGradientMode.ForwardDiagonal);
                            break;
                        case GradualMethod.Horizontal:
                            myLgb = new LinearGradientBrush(clientRectangle, leftColor1, rightColor1, LinearGradientMode.Horizontal);
                            break;
                    }
                    g.FillPath(myLgb, shape);
                }
                else
                {
                    using (Brush b = new SolidBrush(btn.GeneralColor))
                    {
                        g.FillPath(b, shape);
                    }
                    // The half-face strip is drawn only on solid fills. It is painted over the
                    // base colour in HalfFaceColor, from the left edge out to HalfFaceWidth, with
                    // the same top-left and bottom-left arcs as the outline.
                    if (btn.HalfFace && btn.HalfFaceWidth > 0)
                    {
                        int arcX = clientRectangle.X;
                        int arcY = clientRectangle.Y;
                        int arcWidth = clientRectangle.Width;
                        int arcHeight = clientRectangle.Height;
                        using (GraphicsPath halfFaceshape = new GraphicsPath())
                        {
                            halfFaceshape.AddArc(arcX, arcY, setRudi, setRudi, 180, 90); //左上边角
                            halfFaceshape.AddLine(0 + setRudi, 0, btn.HalfFaceWidth, 0);
                            halfFaceshape.AddLine(btn.HalfFaceWidth, 0, btn.HalfFaceWidth, arcHeight - 1);
                            halfFaceshape.AddArc(arcX, arcHeight - (arcY + 1) - setRudi, setRudi, setRudi, 90, 90); //左下
                            using (Brush b = new SolidBrush(btn.BorderColor))
                            {
                                g.FillPath(new SolidBrush(btn.HalfFaceColor), halfFaceshape);
                            }
                        }
                    }
                }

                // The head line is 1 pixel thick, one pixel below the top, and inset one pixel
                // from the left and two from the right.
                if (btn.HeadLined)
                {
                    using (Pen pen = new Pen(btn.HeadLineColor, 1))
                    {
                        g.DrawLine(pen, new Point(1 + moveX, 1 + moveY), new Point(clientArea.Width - 2 + moveX, 1 + moveY));
                    }
                }
                // The border strokes the same shape used for the fill. A KeepClick button with a
                // solid fill gets a border in its own fill colour, so the edge merges with the
                // face.
                if (btn.Bordered)
                {
                    Color titleC = btn.BorderColor;
                    if (btn.KeepClick && !btn.Gradualed)
                        titleC = btn.GeneralColor;
                    using (Pen pen = new Pen(titleC, 0.9f))
                    {
                        g.DrawPath(pen, shape);
                    }
                }
                // Check badge: a 16-pixel square filled in BorderColor, placed 25 pixels in from
                // the right edge and centred vertically, with CheckText over it in
                // SecondGradualColor. A 100x40 area puts the square at (75,12) before the origin
                // offset.
                if (!string.IsNullOrEmpty(btn.CheckText))
                {
                    using (Font fBoxCheck = new Font("宋体", 12, FontStyle.Regular, GraphicsUnit.Pixel))
                    {
                        int boxCheckWidth = 16;
                        int boxCheckX = clientArea.Width - 25;
                        int boxCheckY = (clientArea.Height - boxCheckWidth) / 2;
                        int lenCheck = (int)g.MeasureString(btn.CheckText, fBoxCheck).Width;
                        // clientRectangle is reused here for the badge square; the fill and
                        // outline are already drawn, and DrawImage and DrawString take clientArea
                        // instead.
                        clientRectangle = new Rectangle(boxCheckX + moveX, boxCheckY + moveY,
                            boxCheckWidth, boxCheckWidth);
                        using (GraphicsPath shapeCheck = new GraphicsPath())
                        {
                            shapeCheck.AddRectangle(clientRectangle);
                            using (Brush b = new SolidBrush(btn.BorderColor))
                            {
                                g.FillPath(b, shapeCheck);
                            }
                        }
                        using (Brush b = new SolidBrush(btn.SecondGradualColor))
                        {
                            // Centres CheckText horizontally in the square from its measured
                            // width, one pixel below the square's top.
                            g.DrawString(btn.CheckText, fBoxCheck, b, moveX + boxCheckX + (boxCheckWidth - lenCheck) / 2, moveY + boxCheckY + 1);
                        }
                    }
                }
                // The image is drawn before the text so the text paints over it.
                DrawImage(g, btn, clientArea);
                Color foreColor = btn.ForeColor;
                // Text colour priority: a disabled button with IsEnableColor uses WhiteSmoke,
                // otherwise a KeepClick button uses KeepForeColor, and any other button uses
                // ForeColor.
                if (!btn.Enabled && btn.IsEnableColor)
                {
                    foreColor = Color.WhiteSmoke;
                }
                else if (btn.KeepClick)
                {
                    foreColor = btn.KeepForeColor;
                }
                DrawString(g, btn, clientArea, foreColor);
                return true;
            }
            return false;
        }


        /// <summary>
        /// 渲染图片
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="btn"></param>
        /// <param name="clientArea"></param>
        private void DrawImage(Graphics gr, PushButton btn, Rectangle clientArea)
        {
            // Nothing is drawn without an image. The natural size is multiplied by BarConfig.Scale
            // when that is non-empty, so a 40x40 image at scale 1.5 becomes 60x60 before
            // positioning.
            if (btn.Image != null)
            {
                int imageWidth = btn.Image.Width;
                int imageHeight = btn.Image.Height;

                var sacle = BarConfig.Scale;
                if (!sacle.IsEmpty)
                {
                    imageWidth = Convert.ToInt32(imageWidth * sacle.Width);
                    imageHeight = Convert.ToInt32(imageHeight * sacle.Height);
                }
                //定位Image坐标
                Point imgPoint = getIamgePoint(btn, imageWidth, imageHeight, clientArea.X, clientArea.Y);
                // The position is computed from the scaled natural size, but the drawn size comes
                // from formatImageSize, which fits the image to the button's height or width, so
                // the two can differ.
                gr.DrawImage(btn.Image, new Rectangle(imgPoint, formatImageSize(btn, imageWidth, imageHeight)));
            }
        }
        /// <summary>
        /// 定位图片位置
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        /// <returns></returns>
        private Point getIamgePoint(PushButton btn, int w, int h, int offsetX, int offsetY)
        {

            // ImageOffset works as a margin from whichever edge the alignment names, and centred
            // axes ignore it. BottomRight on a 100x40 button with a 20x20 image and offset 4 gives
            // (76,16) before the client offset.
            int pointX = 0;
            int pointY = 0;
            int dest = btn.ImageOffset;
            switch (btn.ImageAlign)
            {
                //center
                case ContentAlignment.BottomCenter:
                    pointX = (btn.GetWidth() - w) / 2;
                    pointY = btn.GetHeight() - h - dest;
                    break;
                case ContentAlignment.BottomLeft:
                    pointX = dest + btn.Padding.Left;
                    pointY = btn.GetHeight() - h - dest;
                    break;
                case ContentAlignment.BottomRight:
                    pointX = btn.GetWidth() - w - dest;
                    pointY = btn.GetHeight() - h - dest;
                    break;
                case ContentAlignment.MiddleCenter:
                    pointX = (btn.GetWidth() - w) / 2;
                    pointY = (btn.GetHeight() - h) / 2;
                    break;

                case ContentAlignment.MiddleLeft:
                    pointX = dest - btn.Padding.Left;
                    pointY = (btn.GetHeight() - h) / 2;
                    break;

                case ContentAlignment.MiddleRight:
                    pointX = btn.GetWidth() - w - dest;
                    pointY = (btn.GetHeight() - h) / 2;
                    break;

                case ContentAlignment.TopCenter:
                    pointX = (btn.GetWidth() - w) / 2;
                    pointY = dest;
                    break;

                case ContentAlignment.TopLeft:
                    pointX = dest;
                    pointY = dest;
                    break;

                case ContentAlignment.TopRight:
                    pointX = btn.GetWidth() - w - dest;
                    pointY = dest;
                    break;
            }
            // Converts button-local coordinates into drawing coordinates by adding the client area
            // origin.
            return new Point(pointX + offsetX, pointY + offsetY);
        }
        /// <summary>
        /// 格式化Image大小
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="iW"></param>
        /// <param name="iH"></param>
        /// <returns></returns>
        private Size formatImageSize(PushButton btn, int iW, int iH)
        {
            //获取控件上的设设最大宽高
            Point maxSize = btn.MaxImageSize;
            int imgWidth = 0;
            int imgHeight = 0;
            int width = maxSize.X;
            int height = maxSize.Y;

            // MaxImageSize is scaled the same way as the image; a 0 in either component means that
            // axis has no cap.
            var sacle = BarConfig.Scale;
            if (!sacle.IsEmpty)
            {
                width = Convert.ToInt32(width * sacle.Width);
                height = Convert.ToInt32(height * sacle.Height);
            }

            //设置了顶部
            if (btn.ImageAlign == ContentAlignment.TopCenter |
                    btn.ImageAlign == ContentAlignment.TopLeft |
                    btn.ImageAlign == ContentAlignment.MiddleCenter |
                    btn.ImageAlign == ContentAlignment.MiddleLeft
                    )
            {
                // Top, middle-centre and middle-left alignments fit the image to the button height
                // minus the offset on both sides, capped by the maximum height, and derive the
                // width from the aspect ratio. A 40-high button with offset 4 and a 20x10 image
                // gives height 32 and width 64.
                imgHeight = btn.GetHeight() - btn.ImageOffset * 2;
                if (imgHeight > height & height != 0)
                {
                    imgHeight = height;
                }
                imgWidth = (int)((Convert.ToDouble(imgHeight) / iH) * iW);

            }
            //设置了右边

            else if (btn.ImageAlign == ContentAlignment.TopRight |
                   btn.ImageAlign == ContentAlignment.MiddleRight |
                   btn.ImageAlign == ContentAlignment.BottomCenter |
                   btn.ImageAlign == ContentAlignment.BottomLeft |
                   btn.ImageAlign == ContentAlignment.BottomRight
                   )
            {
                // The remaining alignments fit to width instead: a 100-wide button with offset 4,
                // maximum width 50 and a 20x10 image gives width 50 and height 25.
                imgWidth = btn.GetWidth() - btn.ImageOffset * 2;
                if (imgWidth > width && width != 0)
                {
                    imgWidth = width;
                }
                imgHeight = (int)((Convert.ToDouble(imgWidth) / iW) * iH);
            }

            return new Size(imgWidth, imgHeight);
        }

        /// <summary>
        /// 绘制文字
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="btn"></param>
        /// <param name="clientArea"></param>
        private void DrawString(Graphics gr, PushButton btn, Rectangle clientArea, Color? foreColor = null)
        {
            // Falls back to ForeColor when no colour is passed; nothing is drawn for null or empty
            // text.
            Color color = foreColor ?? btn.ForeColor;
            string text = btn.GetText();
            if (!string.IsNullOrEmpty(text))
            {

                float width = 0, height = 0;
                // Vertical reversal: the width is the first character's width and the height is
                // the sum of every character's measured height. Both feed GetTextPointF to place
                // the column, and the text is then drawn with DirectionVertical.
                if (btn.TextDirection == TextDirections.VerticalReversal)
                {
                    //单列
                    width = (int)gr.MeasureString(text.Substring(0, 1), btn.Font, btn.GetWidth(), StringFormat.GenericTypographic).Width;
                    //V
                    foreach (char c in text)
                    {
                        height += gr.MeasureString(c.ToString(), btn.Font, btn.GetWidth(), StringFormat.GenericTypographic).Height;
                    }
                    //获取文本坐标  Drawing文本坐标Start：Drawing.Point --竖排-倒转（无偏移）
                    PointF point = GetTextPointF(btn, width, height, clientArea.X, clientArea.Y);
                    using (StringFormat vFormat = new StringFormat())
                    {
                        using (Brush pen = new SolidBrush(color))
                        {
                            //一文字一行
                            vFormat.FormatFlags = StringFormatFlags.DirectionVertical;
                            gr.DrawString(text, btn.Font, pen, point.X, point.Y, vFormat);
                        }
                    }
                }
                else if (btn.TextDirection == TextDirections.SingleLine) //单行
                {
                    // Single-line mode does not compute a point; GDI+ aligns the text within
                    // btn.ClientRectangle using the StringFormat pair from getAlignment.
                    using (StringFormat vFormat = new StringFormat())
                    {
                        using (Brush pen = new SolidBrush(color))
                        {
                            //gdi.drawtext 居中 clientRectangle
                            StringAlignment[] flags = getAlignment(btn.TextAlign);
                            vFormat.Alignment = flags[0];
                            vFormat.LineAlignment = flags[1];
                            gr.DrawString(text, btn.Font, pen, btn.ClientRectangle, vFormat);
                        }
                    }
                }
                else //横排
                {
                    //一般的string无法进行换行计算
                    Size textSize = TextRenderer.MeasureText(text, btn.Font, clientArea.Size, TextFormatFlags.Default);
                    // MeasureText is constrained to the client size, so the measured block
                    // includes wrapping; the text is placed from that size and then drawn 2 pixels
                    // to the right.
                    width = textSize.Width;
                    height = textSize.Height;
                    PointF point = GetTextPointF(btn, width, height, clientArea.X, clientArea.Y);
                    using (Brush pen = new SolidBrush(color))
                    {
                        gr.DrawString(text, btn.Font, pen, point.X + 2, point.Y);
                    }
                }
            }


        }
        /// <summary>
        /// 获取文字坐标
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        private PointF GetTextPointF(PushButton btn, float w, float h, float offsetX, float offsetY)
        {

            // Uses the same alignment scheme as the image, with Padding as the margin on the sides
            // where it is applied. MiddleCenter on a 100x40 button with 60x16 text gives (20,12)
            // before the offset.
            float pointX = 0;
            float pointY = 0;
            switch (btn.TextAlign)
            {

                /*横坐标*/
                case ContentAlignment.BottomCenter:
                    pointX = (btn.GetWidth() - w) / 2.0F;
                    pointY = btn.GetHeight() - h - btn.Padding.Bottom;
                    break;

                case ContentAlignment.BottomLeft:
                    pointX = btn.Padding.Left;
                    pointY = btn.GetHeight() - h;
                    break;

                case ContentAlignment.BottomRight:

                    pointX = btn.GetWidth() - w;
                    pointY = btn.GetHeight() - h;
                    break;

                case ContentAlignment.MiddleCenter:
                    pointX = (btn.GetWidth() - w) / 2.0F;
                    pointY = (btn.GetHeight() - h) / 2.0F;
                    break;

                case ContentAlignment.MiddleLeft:
                    pointX = btn.Padding.Left;
                    pointY = (btn.GetHeight() - h) / 2.0F;
                    break;

                case ContentAlignment.MiddleRight:
                    pointX = btn.GetWidth() - btn.Padding.Right - w;
                    pointY = (btn.GetHeight() - h) / 2.0F;
                    break;

                case ContentAlignment.TopCenter:

                    pointX = (btn.GetWidth() - w) / 2.0F;
                    pointY = btn.Padding.Top;
                    break;

                case ContentAlignment.TopLeft:

                    pointX = btn.Padding.Left;
                    pointY = btn.Padding.Top;
                    break;

                case ContentAlignment.TopRight:

                    pointX = btn.GetWidth() - w;
                    pointY = btn.Padding.Top;
                    break;

            }
            return new PointF(offsetX + pointX, offsetY + pointY);
        }

        /// <summary>
        /// 转换aligin 只是与Gdu相对应罢了
        /// </summary>
        /// <param name="textAlign"></param>
        /// <returns></returns>
        private StringAlignment[] getAlignment(ContentAlignment textAlign)
        {
            // Index 0 holds the horizontal Alignment and index 1 the vertical LineAlignment; Near
            // means left or top and Far means right or bottom. Both entries default to Near for
            // values that are not listed.
            StringAlignment[] flag = new StringAlignment[2];

            switch (textAlign)
            {


                /*横坐标*/
                case ContentAlignment.BottomCenter:
                    flag[0] = StringAlignment.Center;
                    flag[1] = StringAlignment.Far;
                    break;

                case ContentAlignment.BottomLeft:
                    flag[0] = StringAlignment.Near;
                    flag[1] = StringAlignment.Far;
                    break;

                case ContentAlignment.BottomRight:

                    flag[0] = StringAlignment.Far;
                    flag[1] = StringAlignment.Far;
                    break;

                case ContentAlignment.MiddleCenter:
                    flag[0] = StringAlignment.Center;
                    flag[1] = StringAlignment.Center;
                    break;

                case ContentAlignment.MiddleLeft:
                    flag[0] = StringAlignment.Near;
                    flag[1] = StringAlignment.Center;
                    break;

                case ContentAlignment.MiddleRight:
                    flag[0] = StringAlignment.Far;
                    flag[1] = StringAlignment.Center;
                    break;

                case ContentAlignment.TopCenter:

                    flag[0] = StringAlignment.Center;
                    flag[1] = StringAlignment.Near;
                    break;

                case ContentAlignment.TopLeft:

                    flag[0] = StringAlignment.Near;
                    flag[1] = StringAlignment.Near;
                    break;

                case ContentAlignment.TopRight:

                    flag[0] = StringAlignment.Far;
                    flag[1] = StringAlignment.Near;
                    break;

            }
            return flag;
        }
    }
}
