/*
 * Lets a Thumb drag a FrameworkElement inside a container panel and renumbers the panel items'
 * sort order while it moves. On each DragDelta the dragged element's panel-relative rectangle is
 * tested against every other child, in the order the container returns them. Children covered by
 * more than 30% of their own area become candidates, and the one with the largest overlap trades
 * places in the numbering with this thumb. SortNumber, MoveElement and ContainerPanel must all be
 * set for a drag to have any effect.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;
using System;

namespace PeltaLin.WPFControls {
    /// <summary>
    /// 可移动滑块，支持邻近的排序
    /// </summary>
    public class MoveThumb : Thumb {
        public MoveThumb() {
            DragDelta += new DragDeltaEventHandler(MoveThumb_DragDelta);
            DragCompleted += new DragCompletedEventHandler(MoveThumb_DragCompleted);
        }


        /// <summary>
        /// 排序号属性
        /// </summary>
        public static readonly DependencyProperty SortNumberProperty =
            DependencyProperty.RegisterAttached("SortNumber", typeof(int), typeof(MoveThumb), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.None));

        /// <summary>
        /// The element whose SourcePoint and z-index the drag updates; it is also skipped when the
        /// other children are renumbered.
        /// </summary>
        public static readonly DependencyProperty MoveElementProperty =
            DependencyProperty.RegisterAttached("MoveElement", typeof(FrameworkElement), typeof(MoveThumb), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));
        /// <summary>
        /// 容器属性
        /// </summary>
        public static readonly DependencyProperty ContainerPanelProperty =
            DependencyProperty.RegisterAttached("ContainerPanel", typeof(IMoveSortablePanel), typeof(MoveThumb), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));

        /// <summary>
        /// 排序号
        /// </summary>
        public int SortNumber {
            get { return (int)GetValue(SortNumberProperty); }
            set { SetValue(SortNumberProperty, value); }
        }

        /// <summary>
        /// 移动的元素
        /// </summary>
        public FrameworkElement MoveElement {
            get { return (FrameworkElement)GetValue(MoveElementProperty); }
            set { SetValue(MoveElementProperty, value); }
        }

        /// <summary>
        /// 容器
        /// </summary>
        public IMoveSortablePanel ContainerPanel {
            get { return (IMoveSortablePanel)GetValue(ContainerPanelProperty); }
            set { SetValue(ContainerPanelProperty, value); }
        }

        /// <summary>
        /// 当滑块完成移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e) {
            // Without a MoveElement there is nothing to reset; otherwise the offset goes back to
            // the (0,0) Empty point and the z-index back to 0, undoing what DragDelta set.
            if (MoveElement != null) {
                UIElementSortUtil.SetSourcePoint(MoveElement, UIElementSortUtil.Empty);

                Panel.SetZIndex(MoveElement, 0);
            }
        }

        /// <summary>
        /// 获取元素相对面板的的位置和边界
        /// </summary>
        /// <param name="panel"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        private Rect GetElementLocationAndBounds(Panel panel, FrameworkElement element) {
            // Position comes from translating the element's origin into panel coordinates, while
            // the size comes from its descendant bounds.
            Point point = element.TranslatePoint(new Point(), panel);
            Rect rect = VisualTreeHelper.GetDescendantBounds(element);
            return new Rect(point.X, point.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// 获取交叉区域的大小
        /// </summary>
        /// <param name="elementBounds"></param>
        /// <param name="intersectsBounds"></param>
        /// <returns></returns>
        private double GetIntersectSize(Rect elementBounds, Rect intersectsBounds) {
            //交叉区域大小
            double iSize = intersectsBounds.Width * intersectsBounds.Height;
            //元素本身尺寸
            double eSize = elementBounds.Width * elementBounds.Height;

            //交叉区域大于自身的30%则返回
            if (eSize * 0.3 < iSize) {
                // The threshold is 30% of the child's own area: a 100×40 child (4000) needs more
                // than 1200, so a 50×30 overlap (1500) is returned while 30×30 (900) yields 0.
                return iSize;
            }
            return 0;
        }


        /// <summary>
        /// 在拖动时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e) {

            // ContainerPanel must both implement IMoveSortablePanel and be a Panel; if it is not,
            // or MoveElement is null, the delta is ignored.
            var panel = ContainerPanel as Panel;
            var element = MoveElement;

            if (element != null && panel != null) {

                ContainerPanel.MoveItem = this;

                //元素相对面板的最初的区域
                Rect elementBounds = GetElementLocationAndBounds(panel, element);
                //获取面板子元素的序列
                var elements = ContainerPanel.SortUIElementCollection();
                //序号
                int number = 0;


                Rect childBounds;
                Rect intersects;

                var list = new List<IntersectElement>();

                // Gives each other child's thumb a consecutive number while skipping the value
                // this thumb holds. Example: children A, B, C with B dragged and SortNumber 1; A
                // gets 0, B is skipped, number 1 is jumped so C gets 2, and if C overlaps enough
                // it is recorded with Index 2 and number moves on to 4.
                foreach (FrameworkElement child in elements) {

                    //找到子元素中的子元素移动滑块
                    MoveThumb thumb = UIElementSortUtil.FindChild<MoveThumb>(child);

                    //如果本次计算的位置相同则为自己
                    if (child == element) {
                        continue;
                    }

                    if (this.SortNumber == number)
                        number++;

                    //给子元素分配序号
                    if (thumb != null && thumb.SortNumber != number)
                        thumb.SortNumber = number;

                    //获取子元素的边界
                    childBounds = GetElementLocationAndBounds(panel, child);
                    //计算相交边界
                    intersects = Rect.Intersect(elementBounds, childBounds);

                    //判断是某有交叉以及交叉的大小
                    if (intersects == Rect.Empty || GetIntersectSize(childBounds, intersects) <= 0) {
                        // A child with no overlap, or one under the 30% threshold, keeps its
                        // consecutive number.
                        number++;
                        continue;
                    }

                    // Candidates advance number by two so that both Index and Index+1 stay free
                    // for ordering the dragged thumb against this child.
                    list.Add(new IntersectElement() {
                        Element = child,
                        ElementBounds = childBounds,
                        Index = number,
                        IntersectsBounds = intersects,
                        MoveThumb = thumb
                    }
                    );

                    //预留插入的位置
                    number += 2;
                }

                // Only the candidate with the largest overlap area, per
                // IntersectElement.CompareTo, trades order with this thumb; the other candidates
                // keep their recorded Index.
                if (list.Any()) {
                    //最大交叉元素
                    var max = list.Max();
                    foreach (var item in list) {
                        if (item == max) {
                            //显示插入
                            //手动计算插入位置
                            if (this.SortNumber >= item.Index) {
                                // A thumb numbered at or after the candidate's index goes before
                                // it. In the example, B (1) against C (Index 2) takes the else
                                // branch instead, so B becomes 3 and C 2, placing B after C.
                                this.SortNumber = item.Index;
                                if (item.MoveThumb != null) {
                                    item.MoveThumb.SortNumber = item.Index + 1;
                                }
                            }
                            else {
                                this.SortNumber = item.Index + 1;
                                if (item.MoveThumb != null) {
                                    item.MoveThumb.SortNumber = item.Index;
                                }
                            }
                        }
                        else {
                            if (item.MoveThumb != null) {
                                item.MoveThumb.SortNumber = item.Index;
                            }
                        }
                    }
                }

                //像素偏移
                UIElementSortUtil.SetSourcePoint(element, new Point(elementBounds.X + e.HorizontalChange, elementBounds.Y + e.VerticalChange));

                //活到最上层显示
                Panel.SetZIndex(element, elements.Length);
            }
        }
    }
}
