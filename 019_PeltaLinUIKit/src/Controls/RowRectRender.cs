/*
 * Draws a rounded outline around each row of the given elements, where a row is every element
 * whose top edge lands at the same y in this decorator's own coordinates. The public Draw measures
 * each element, keeps only the leftmost and rightmost element of each row, and hands one record
 * per row to the private Draw. That private Draw stores the records in a shared list and asks WPF
 * to repaint. OnRender then turns each record into one box spanning its two ends, styled by the
 * dependency properties, all of which trigger a repaint when changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace PeltaLin.UIKit.Controls
{
    public class RowRectRender : Decorator
    {
        /// <summary>
        /// Corner radii, stroke and brushes are all registered with AffectsRender, so changing any
        /// of them repaints the current row boxes without calling Draw again.
        /// </summary>
        public static readonly DependencyProperty RadiusXProperty = DependencyProperty.Register("RadiusX", typeof(double), typeof(RowRectRender),
                   new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender));
        public double RadiusX
        {
            get
            {
                return (double)GetValue(RadiusXProperty);
            }
            set
            {
                SetValue(RadiusXProperty, value);
            }
        }

        public static readonly DependencyProperty RadiusYProperty = DependencyProperty.Register("RadiusY", typeof(double), typeof(RowRectRender),
            new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender));
        public double RadiusY
        {
            get
            {
                return (double)GetValue(RadiusYProperty);
            }
            set
            {
                SetValue(RadiusYProperty, value);
            }
        }

        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(RowRectRender),
                    new FrameworkPropertyMetadata((double)0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public double StrokeThickness
        {
            get
            {
                return (double)GetValue(StrokeThicknessProperty);
            }
            set
            {
                SetValue(StrokeThicknessProperty, value);
            }
        }


        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(RowRectRender),
                    new FrameworkPropertyMetadata((Brush)null, FrameworkPropertyMetadataOptions.AffectsRender));
        public Brush Fill
        {
            get
            {
                return (Brush)GetValue(FillProperty);
            }
            set
            {
                SetValue(FillProperty, value);
            }
        }

        public static readonly DependencyProperty StrokeBrushProperty = DependencyProperty.Register("StrokeBrush", typeof(Brush), typeof(RowRectRender),
            new FrameworkPropertyMetadata((Brush)null, FrameworkPropertyMetadataOptions.AffectsRender));
        public Brush StrokeBrush
        {
            get
            {
                return (Brush)GetValue(StrokeBrushProperty);
            }
            set
            {
                SetValue(StrokeBrushProperty, value);
            }
        }


        /// <summary>
        /// Row records read by OnRender; only the private Draw replaces them, so the boxes stay as
        /// they are until Draw runs again.
        /// </summary>
        private List<RectangleInfo> _rectangleInfos = new List<RectangleInfo>();

        /// <summary>
        /// Clears the old rows before copying the new ones, so each call fully replaces what is
        /// shown instead of adding to it.
        /// </summary>
        private void Draw(IEnumerable<RectangleInfo> rectangleInfos)
        {
            _rectangleInfos.Clear();
            if (rectangleInfos != null)
            {
                _rectangleInfos.AddRange(rectangleInfos);
                InvalidateVisual();
            }
        }

        public RowRectRender()
        {  
        }

        /// <summary>
        /// Call this only after layout, since positions come from the elements' RenderSize and
        /// placement; each element must share a visual tree with this decorator for TranslatePoint
        /// to map it.
        /// </summary>
        public void Draw(IEnumerable<UIElement> controls)
        {
            Dictionary<double, RectangleInfo> grouping = new Dictionary<double, RectangleInfo>();

            foreach(UIElement item in controls)
            {
                // Both corners are mapped into this control's coordinates, so the boxes line up
                // with the elements even if they sit in nested panels.
                var topLeftPoint = item.TranslatePoint(new Point(0, 0), this);
                var bottomRightPoint = item.TranslatePoint(new Point(item.RenderSize.Width, item.RenderSize.Height), this);
                Rect rect = new Rect(topLeftPoint, bottomRightPoint);


                RectangleInfo info = null;
                // Rows are keyed by the exact double value of Top, so elements whose tops differ
                // by even a fraction of a pixel form separate rows.
                if(!grouping.ContainsKey(rect.Top))
                {
                    info = new RectangleInfo();
                    grouping.Add(rect.Top, info);
                }

                info = grouping[rect.Top];
                // The first element of a row becomes its left end; the right end stays empty until
                // a second element arrives.
                if (info.LeftRect == null && info.RightRect == null)
                {
                    info.LeftRect = rect;
                }
                else if(info.LeftRect != null && info.RightRect != null)
                {
                    // Once both ends are set, a new element replaces an end only if it reaches
                    // further out; for example, with ends spanning 0 to 80, an element spanning 20
                    // to 60 changes nothing.
                    if (rect.Left < info.LeftRect.Value.Left)
                    {
                        info.LeftRect = rect;
                    }
                    if (rect.Right > info.RightRect.Value.Right)
                    {
                        info.RightRect = rect;
                    }
                }
                else if (info.LeftRect != null)
                {
                    // With one element stored, the newcomer is placed to its left or right by
                    // comparing Left values; on a tie the newcomer becomes the right end.
                    if (rect.Left < info.LeftRect.Value.Left)
                    {
                        info.RightRect = info.LeftRect;
                        info.LeftRect = rect;
                    }
                    else
                    {
                        info.RightRect = rect;
                    }
                }
                else
                {
                    if (rect.Right > info.RightRect.Value.Right)
                    {
                        info.LeftRect = info.RightRect;
                        info.RightRect = rect;
                    }
                    else
                    {
                        info.LeftRect = rect;
                    }
                }

                grouping[rect.Top] = info;
            }

            // Each row key holds its own record instance, so the set ends up with exactly one
            // record per row.
            HashSet<RectangleInfo> rects = new HashSet<RectangleInfo>();
            foreach (var item in grouping)
            {
                rects.Add(item.Value);
            }

            Draw(rects);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // With no rows there is nothing to draw, and rendering falls back to the base
            // decorator.
            if (_rectangleInfos.Any())
            {
                Pen pen = new Pen();

                // Any thickness below 1, including the default 0, is drawn as 1.
                if (StrokeThickness < 1)
                {
                    pen.Thickness = 1;
                }
                else
                {
                    pen.Thickness = StrokeThickness;
                }

                // Without a StrokeBrush the pen has no brush, so no outline is painted.
                if (StrokeBrush != null)
                {
                    pen.Brush = StrokeBrush;
                }

                // A null Fill is replaced by a transparent brush, so the box interior is still
                // drawn and can be hit-tested.
                Brush brush = Brushes.Transparent;
                if (Fill != null)
                {
                    brush = Fill;
                }

                foreach (var item in _rectangleInfos)
                {
                    drawingContext.DrawRoundedRectangle(brush, pen, item.Rect, RadiusX, RadiusY);
                }
            }
            else
            {
                base.OnRender(drawingContext);
            }
        }

        /// <summary>
        /// Holds a row's outermost left and right elements; the right end stays null while the row
        /// has only one element.
        /// </summary>
        private class RectangleInfo
        {
            public Rect? LeftRect { get; set; }
            public Rect? RightRect { get; set; }
            public Rect Rect
            {
                get
                {
                    // A record with neither end set yields an empty rectangle at the origin.
                    if (LeftRect == null && RightRect == null)
                    {
                        return new Rect(0, 0, 0, 0);
                    }
                    else if (LeftRect != null && RightRect != null)
                    {
                        // The box runs from the smaller Left and Top to the larger Right and
                        // Bottom. For example, a left element at (0,5)-(10,25)
                        // and a right one at (50,5)-(80,30) give (0,5)-(80,30).
                        return new Rect(new Point(Math.Min(LeftRect.Value.Left, RightRect.Value.Left), Math.Min(LeftRect.Value.Top, RightRect.Value.Top)), new Point(Math.Max(LeftRect.Value.Right, RightRect.Value.Right), Math.Max(LeftRect.Value.Bottom, RightRect.Value.Bottom)));
                    }

                    // With only one end set, the box is exactly that element's bounds.
                    return (LeftRect ?? RightRect).Value;
                }
            }
        }
    }
}
