/*
 * Lays out a panel's children in two groups. Elements in FixedChildren are added to Children,
 * flagged with an internal attached property, and placed at absolute positions taken from the
 * attached Left/Right/Top/Bottom values. All other visible children flow left to right in rows,
 * wrapping at the panel width and hopping over any fixed rectangle they would overlap.
 * MeasureWhenHorizontal and ArrageWhenHorizontal run the same flow loop: the first records
 * rectangles to size the panel, the second arranges children, so the two must stay in step.
 * ItemWidth and ItemHeight, when set, replace each flow child's desired size.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PeltaLin;

namespace PeltaLin.UIKit.Controls
{
    public class ObservableUIElementCollection : ObservableCollection<UIElement>
    {
        public ObservableUIElementCollection()
        {
        }
    }

    public class FlowPanel : Panel
    {
        /// <summary>
        /// Left takes precedence over Right, and Top over Bottom. NaN means unset, and a fixed
        /// child with neither side set sits at 0 on that axis. Changing any of these asks the
        /// child's visual parent panel to re-arrange.
        /// </summary>
        public static readonly DependencyProperty LeftProperty
            = DependencyProperty.RegisterAttached("Left",
            typeof(double), typeof(FlowPanel),
            new PropertyMetadata(double.NaN, OnPositioningChanged));

        public static readonly DependencyProperty RightProperty
            = DependencyProperty.RegisterAttached("Right",
            typeof(double), typeof(FlowPanel),
            new PropertyMetadata(double.NaN, OnPositioningChanged));

        public static readonly DependencyProperty TopProperty
            = DependencyProperty.RegisterAttached("Top",
            typeof(double), typeof(FlowPanel),
            new PropertyMetadata(double.NaN, OnPositioningChanged));

        public static readonly DependencyProperty BottomProperty
            = DependencyProperty.RegisterAttached("Bottom",
            typeof(double), typeof(FlowPanel),
            new PropertyMetadata(double.NaN, OnPositioningChanged));

        /// <summary>
        /// Marks elements that UpdateFixedElement added to Children, so the next update can find
        /// and remove them.
        /// </summary>
        internal static readonly DependencyProperty IsFixedProperty
            = DependencyProperty.RegisterAttached("IsFixed",
            typeof(bool),
            typeof(FlowPanel),
            new PropertyMetadata(false));

        /// <summary>
        /// Sets the gap between flow items in a row, and between a fixed rectangle and the item
        /// pushed past it; NaN is rejected.
        /// </summary>
        public static readonly DependencyProperty ColumnSpacingProperty
            = DependencyProperty.Register("ColumnSpacing",
            typeof(double), typeof(FlowPanel),
            new FrameworkPropertyMetadata(0.0,
            FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange),
            new ValidateValueCallback(SpacingValidateValueCallback));

        /// <summary>
        /// Sets the vertical gap added each time the flow wraps to a new row.
        /// </summary>
        public static readonly DependencyProperty RowSpacingProperty
            = DependencyProperty.Register("RowSpacing",
            typeof(double), typeof(FlowPanel),
            new FrameworkPropertyMetadata(0.0,
            FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange),
            new ValidateValueCallback(SpacingValidateValueCallback));

        /// <summary>
        /// NaN, the default, lets each flow child keep its own desired width; any other value
        /// measures and lays out every flow child at this width.
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty
            = DependencyProperty.Register("ItemWidth",
            typeof(double), typeof(FlowPanel),
            new FrameworkPropertyMetadata(double.NaN,
            FrameworkPropertyMetadataOptions.AffectsMeasure),
            new ValidateValueCallback(IsWidthHeightValid));

        public static readonly DependencyProperty ItemHeightProperty
            = DependencyProperty.Register("ItemHeight",
            typeof(double), typeof(FlowPanel),
            new FrameworkPropertyMetadata(double.NaN,
            FrameworkPropertyMetadataOptions.AffectsMeasure),
            new ValidateValueCallback(IsWidthHeightValid));

        internal static readonly DependencyProperty OrientationProperty
            = DependencyProperty.Register("Orientation",
            typeof(Orientation), typeof(FlowPanel),
            new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public FlowPanel()
        {
            // Assigning through the property subscribes to the collection and runs
            // UpdateFixedElement once.
            this.FixedChildren = new ObservableCollection<UIElement>();
        }

        public static double GetLeft(DependencyObject obj)
        {
            return (double)obj.GetValue(LeftProperty);
        }

        public static void SetLeft(DependencyObject obj, double value)
        {
            obj.SetValue(LeftProperty, value);
        }

        public static double GetRight(DependencyObject obj)
        {
            return (double)obj.GetValue(RightProperty);
        }

        public static void SetRight(DependencyObject obj, double value)
        {
            obj.SetValue(RightProperty, value);
        }

        public static double GetTop(DependencyObject obj)
        {
            return (double)obj.GetValue(TopProperty);
        }

        public static void SetTop(DependencyObject obj, double value)
        {
            obj.SetValue(TopProperty, value);
        }

        public static double GetBottom(DependencyObject obj)
        {
            return (double)obj.GetValue(BottomProperty);
        }

        public static void SetBottom(DependencyObject obj, double value)
        {
            obj.SetValue(BottomProperty, value);
        }

        #region OnPositioningChanged
        private static void OnPositioningChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Invalidates any parent Panel, not only a FlowPanel, and requests arrange only, not
            // measure.
            var child = d as UIElement;
            if (child != null)
            {
                (VisualTreeHelper.GetParent(child) as Panel)?.InvalidateArrange();
            }
        }
        #endregion

        #region IsFixed
        internal static bool GetIsFixed(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFixedProperty);
        }

        internal static void SetIsFixed(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFixedProperty, value);
        }
        #endregion

        public ObservableCollection<UIElement> FixedChildren
        {
            get { return _fixedChildren; }
            // The handler is detached from the old collection and attached to the new one, then
            // the fixed elements are rebuilt from it; assigning null removes all of them.
            set
            {
                if (_fixedChildren != null)
                {
                    _fixedChildren.CollectionChanged -= FixedChildrenCollectionChanged;
                }
                this._fixedChildren = value;
                if (_fixedChildren != null)
                {
                    _fixedChildren.CollectionChanged -= FixedChildrenCollectionChanged;
                    _fixedChildren.CollectionChanged += FixedChildrenCollectionChanged;
                }
                UpdateFixedElement(this.FixedChildren);
            }
        }

        private ObservableCollection<UIElement> _fixedChildren;

        /// <summary>
        /// A change of any kind triggers a full rebuild rather than applying the reported delta.
        /// </summary>
        private void FixedChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateFixedElement(this.FixedChildren);
        }

        /// <summary>
        /// Rebuilds rather than diffs: every flagged child is unflagged and removed from Children,
        /// then each element of the new set is flagged and appended if absent. Because removed
        /// fixed elements are re-added at the end, they come after the flow children in Children.
        /// </summary>
        private void UpdateFixedElement(IEnumerable<UIElement> newFixedElement)
        {
            // Remove old fixed elements
            if (newFixedElement == null)
            {
                newFixedElement = new List<UIElement>();
            }

            // Removals are gathered into a list first, so Children is not changed while it is
            // being enumerated.
            List<UIElement> toRemove = new List<UIElement>();
            foreach (var child in Children.OfType<UIElement>())
            {
                bool isFixed = (bool)child.GetValue(IsFixedProperty);
                if (isFixed)
                {
                    // Clearing the flag on removal keeps an element later added to Children by
                    // other code from being taken for a fixed one.
                    child.SetValue(IsFixedProperty, false);
                    toRemove.Add(child);
                }
            }

            toRemove.ForEach(o => Children.Remove(o));
            // Set as new fixed elements
            foreach (var child in newFixedElement)
            {
                child.SetValue(IsFixedProperty, true);
                // Elements already in Children keep their position; only missing ones are
                // appended.
                if (!Children.Contains(child))
                {
                    Children.Add(child);
                }
            }
            // Invalidates measure because the set of fixed rectangles the flow must avoid has
            // changed.
            this.InvalidateMeasure();
        }

        public double ColumnSpacing
        {
            get { return (double)this.GetValue(ColumnSpacingProperty); }
            set { this.SetValue(ColumnSpacingProperty, value); }
        }

        public double RowSpacing
        {
            get { return (double)this.GetValue(RowSpacingProperty); }
            set { this.SetValue(RowSpacingProperty, value); }
        }

        private static bool SpacingValidateValueCallback(object value)
        {
            // Only NaN is rejected; negative and infinite spacings pass.
            double length = (double)value;

            if (double.IsNaN(length))
            {
                return false;
            }

            return true;
        }

        public double ItemWidth
        {
            get { return (double)this.GetValue(ItemWidthProperty); }
            set { this.SetValue(ItemWidthProperty, value); }
        }

        public double ItemHeight
        {
            get { return (double)this.GetValue(ItemHeightProperty); }
            set { this.SetValue(ItemHeightProperty, value); }
        }

        private static bool IsWidthHeightValid(object value)
        {
            double v = (double)value;
            // NaN passes as the unset value; otherwise the size must be finite and not negative.
            if (!double.IsNaN(v))
            {
                if (v >= 0.0)
                {
                    return !double.IsPositiveInfinity(v);
                }
                return false;
            }
            return true;
        }

        internal Orientation Orientation
        {
            get { return (Orientation)this.GetValue(OrientationProperty); }
            set { this.SetValue(OrientationProperty, value); }
        }

        #region OnMeasure
        protected override Size MeasureOverride(Size availableSize)
        {
            if (Orientation == Orientation.Horizontal)
            {
                return MeasureWhenHorizontal(availableSize);
            }
            throw new NotImplementedException();
        }
        #endregion

        #region OnArrange
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (Orientation == Orientation.Horizontal)
            {
                return ArrageWhenHorizontal(finalSize);
            }
            throw new NotImplementedException();
        }
        #endregion

        #region private
        /// <summary>
        /// Measures each visible fixed child at the full available size and computes its rectangle
        /// from its desired size and anchors. Right anchoring gives left = width - Right - desired
        /// width: width 400, Right 10 and desired 50 give 340. With infinite available width or
        /// height, the opposite anchor falls back to 0, since there is no edge to measure from.
        /// </summary>
        private List<Rect> MeasureFixedElement(Size availableSize)
        {
            if (FixedChildren == null || !FixedChildren.Any()) return new List<Rect>();
            List<UIElement> children = FixedChildren.Where(o => o.Visibility != Visibility.Collapsed).ToList();
            List<Rect> rects = new List<Rect>();
            foreach (var child in children)
            {
                child.Measure(availableSize);
                Size size = child.DesiredSize;
                double left = 0;
                double top = 0;
                double l = (double)child.GetValue(LeftProperty);
                if (double.IsNaN(l))
                {
                    double r = (double)child.GetValue(RightProperty);
                    if (!double.IsNaN(r))
                    {
                        left = double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width - r - child.DesiredSize.Width;
                    }
                }
                else
                {
                    left = l;
                }
                double t = (double)child.GetValue(TopProperty);
                if (double.IsNaN(t))
                {
                    double b = (double)child.GetValue(BottomProperty);
                    if (!double.IsNaN(b))
                    {
                        top = double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height - b - child.DesiredSize.Height;
                    }
                }
                else
                {
                    top = t;
                }
                rects.Add(new Rect(left, top, size.Width, size.Height));
            }
            return rects;
        }

        private Size MeasureWhenHorizontal(Size availableSize)
        {
            List<Rect> fixedRects = MeasureFixedElement(availableSize);

            List<Rect> childrenRects = new List<Rect>();
            // Flow children are measured at ItemWidth/ItemHeight when set, or else at the whole
            // available size.
            Size childAvailableSize = new Size(double.IsNaN(ItemWidth) ? availableSize.Width : ItemWidth, double.IsNaN(ItemHeight) ? availableSize.Height : ItemHeight);
            // Excludes collapsed children and members of FixedChildren; when FixedChildren is
            // null, null != true keeps every child.
            List<UIElement> children = InternalChildren.OfType<UIElement>().Where(o => o.Visibility != Visibility.Collapsed).Where(o => FixedChildren?.Contains(o) != true).ToList();

            double x = 0;
            double y = 0;

            double maxH = 0;
            int childrenCountForRow = 0;
            for (int i = 0; i < children.Count(); i++)
            {
                var child = children.ElementAt(i);
                child.Measure(childAvailableSize);
                double w = double.IsNaN(ItemWidth) ? child.DesiredSize.Width : ItemWidth;
                double h = double.IsNaN(ItemHeight) ? child.DesiredSize.Height : ItemHeight;
                maxH = h > maxH ? h : maxH;
                // Each pass tests the current position and loops until the child is placed, moving
                // right past a fixed rectangle or down to a new row.
                while (true)
                {
                    var rect = new Rect(x, y, w, h);
                    if (fixedRects.Any())
                    {
                        Rect intersectRect = new Rect();

                        Rect? intersectFixedRect = null;
                        foreach (var fixedRect in fixedRects)
                        {
                            intersectRect = Rect.Intersect(rect, fixedRect);
                            // Rectangles that only touch share an edge and intersect with zero
                            // width or height; these are ignored, so an item may sit flush against
                            // a fixed element.
                            if (!intersectRect.IsEmpty)
                            {
                                if (intersectRect.Width == 0 || intersectRect.Height == 0)
                                {
                                    continue;
                                }
                                else
                                {
                                    intersectFixedRect = fixedRect;
                                    break;
                                }
                            }
                        }

                        if (intersectFixedRect.HasValue)
                        {
                            // Jumps past the overlap. Rect.Union spans from the leftmost to the
                            // rightmost edge of both: an item at x 0, width 100, and a fixed rect
                            // at x 50, width 100, give a union 150 wide, so x becomes 150 plus
                            // ColumnSpacing, and the new position is tested again.
                            x = rect.X + (Rect.Union(rect, intersectFixedRect.Value).Width + ColumnSpacing);
                            continue;
                        }
                    }
                    // A child that starts a row at x 0 and is still too wide is placed anyway,
                    // since wrapping it would repeat forever. A row start pushed right by a fixed
                    // rect wraps like any other overflow.
                    if (childrenCountForRow == 0 && rect.X + rect.Width > availableSize.Width)
                    {
                        if (rect.X == 0)
                        {
                            childrenRects.Add(rect);
                            break;
                        }
                        else
                        {
                            x = 0;
                            // maxH is the tallest item seen so far over all rows, including the
                            // current child, and is never reset on wrap, so each new row starts
                            // that height plus RowSpacing lower.
                            y = y + maxH + RowSpacing;
                            childrenCountForRow = 0;
                        }
                    }
                    else if (rect.X + rect.Width > availableSize.Width)
                    {
                        x = 0;
                        y = y + maxH + RowSpacing;
                        childrenCountForRow = 0;
                    }
                    else
                    {
                        childrenCountForRow++;
                        childrenRects.Add(rect);
                        // The next item starts one ColumnSpacing after this one.
                        x = x + rect.Width + ColumnSpacing;
                        break;
                    }
                }
            }

            // The desired size is the extent of all fixed and flow rects, clamped to the available
            // size. Each union includes the origin, so flow rects ending at x 320 and a fixed rect
            // ending at x 380 give width 380.
            var unionRect = Rect.Union(UnionRects(fixedRects), UnionRects(childrenRects));
            Size retSize = new Size(Math.Min(availableSize.Width, unionRect.Width), Math.Min(availableSize.Height, unionRect.Height));
            return retSize;
        }

        /// <summary>
        /// Arranges each visible fixed child at a rect built from the DesiredSize left by the
        /// measure pass, with the same anchor rules as MeasureFixedElement but no infinity
        /// fallback.
        /// </summary>
        private List<Rect> ArrageFixedElement(Size availableSize)
        {
            if (FixedChildren == null || !FixedChildren.Any()) return new List<Rect>();
            List<UIElement> children = FixedChildren.Where(o => o.Visibility != Visibility.Collapsed).ToList();
            List<Rect> rects = new List<Rect>();
            foreach (var child in children)
            {
                Size size = child.DesiredSize;
                double left = 0;
                double top = 0;
                double l = (double)child.GetValue(LeftProperty);
                if (double.IsNaN(l))
                {
                    double r = (double)child.GetValue(RightProperty);
                    if (!double.IsNaN(r))
                    {
                        left = availableSize.Width - r - child.DesiredSize.Width;
                    }
                }
                else
                {
                    left = l;
                }
                double t = (double)child.GetValue(TopProperty);
                if (double.IsNaN(t))
                {
                    double b = (double)child.GetValue(BottomProperty);
                    if (!double.IsNaN(b))
                    {
                        top = availableSize.Height - b - child.DesiredSize.Height;
                    }
                }
                else
                {
                    top = t;
                }
                var rect = new Rect(left, top, size.Width, size.Height);
                child.Arrange(rect);
                rects.Add(rect);
            }
            return rects;
        }

        /// <summary>
        /// Repeats the measure pass's flow against finalSize.Width and arranges each child in its
        /// slot; placement matches the measured layout only while the widths and desired sizes are
        /// unchanged.
        /// </summary>
        private Size ArrageWhenHorizontal(Size finalSize)
        {
            List<Rect> fixedRects = ArrageFixedElement(finalSize);
            List<UIElement> children = InternalChildren.OfType<UIElement>().Where(o => o.Visibility != Visibility.Collapsed).Where(o => FixedChildren?.Contains(o) != true).ToList();

            // Fixed children are already arranged at this point; with no flow children, the
            // reported size is 0 x 0.
            if (!children.Any())
            {
                return new Size(0, 0);
            }
            double x = 0;
            double y = 0;

            int childrenCountForRow = 0;
            double maxH = 0;
            foreach (var child in children)
            {
                // The size comes from the measure pass's DesiredSize unless ItemWidth/ItemHeight
                // override it.
                Size childSize = new Size(double.IsNaN(ItemWidth) ? child.DesiredSize.Width : ItemWidth, double.IsNaN(ItemHeight) ? child.DesiredSize.Height : ItemHeight);
                maxH = childSize.Height > maxH ? childSize.Height : maxH;
                while (true)
                {
                    var rect = new Rect(x, y, childSize.Width, childSize.Height);
                    if (fixedRects.Any())
                    {
                        Rect intersectRect = new Rect();

                        Rect? intersectFixedRect = null;
                        foreach (var fixedRect in fixedRects)
                        {
                            intersectRect = Rect.Intersect(rect, fixedRect);
                            if (!intersectRect.IsEmpty)
                            {
                                if (intersectRect.Width == 0 || intersectRect.Height == 0)
                                {
                                    continue;
                                }
                                else
                                {
                                    intersectFixedRect = fixedRect;
                                    break;
                                }
                            }
                        }

                        if (intersectFixedRect.HasValue)
                        {
                            x = rect.X + (Rect.Union(rect, intersectFixedRect.Value).Width + ColumnSpacing);
                            continue;
                        }
                    }
                    if (childrenCountForRow == 0 && rect.X + rect.Width > finalSize.Width)
                    {
                        if (rect.X == 0)
                        {
                            child.Arrange(rect);
                            break;
                        }
                        else
                        {
                            x = 0;
                            y = y + maxH + RowSpacing;
                            childrenCountForRow = 0;
                        }
                    }
                    else if (rect.X + rect.Width > finalSize.Width)
                    {
                        x = 0;
                        y = y + maxH + RowSpacing;
                        childrenCountForRow = 0;
                    }
                    else
                    {
                        child.Arrange(rect);
                        childrenCountForRow++;
                        x = x + rect.Width + ColumnSpacing;
                        break;
                    }
                }
            }
            // Returns the full final size, not the extent of the arranged rects.
            return finalSize;
        }

        /// <summary>
        /// Folds Rect.Union over the list. A null or empty list gives a zero-size rect at the
        /// origin rather than Rect.Empty, so a later union with it still includes (0, 0).
        /// </summary>
        private Rect UnionRects(IEnumerable<Rect> rects)
        {
            if (rects == null || !rects.Any())
            {
                return new Rect(0, 0, 0, 0);
            }
            Rect unionRect = rects.First();
            for (int i = 1; i < rects.Count(); i++)
            {
                unionRect = Rect.Union(unionRect, rects.ElementAt(i));
            }
            return unionRect;
        }
        #endregion
    }
}
