/*
 * Shows, inside this control, a view chosen by registered ViewSelector instances, or
 * DefaultContent when none applies. The only visual child is an AlignmentPanel, and measure and
 * arrange pass straight through to it. On each Loaded event, every ViewSelector from
 * InstanceFactory whose RegionName equals this region's is asked to pick a view from the current
 * DataContext. Exactly one selector may match. The matched view, or else DefaultContent, replaces
 * the panel's children. Content is chosen only when Loaded is raised, so later DataContext changes
 * do not reselect.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PeltaLin.Core;
using System.Windows.Markup;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 自定义的区域
    /// </summary>
    [ContentProperty("DefaultContent")]
    public class CustomizableRegion : Control
    {
        /// <summary>
        /// 指定区域选择器
        /// </summary>
        public abstract class ViewSelector
        {
            /// <summary>
            /// 指定区域的名称
            /// </summary>
            public abstract string RegionName { get; }

            /// <summary>
            /// 指定区域根据数据上下文选择后要显示的视图
            /// </summary>
            /// <param name="dataContext">要匹配的数据上下文</param>
            /// <param name="customizableView">返回的视图</param>
            /// <returns>返回的视图和选择匹配的数量要一样</returns>
            public abstract bool SelectView(object dataContext, out UIElement customizableView);
        }

        UIElementCollection _children;
        /// <summary>
        /// Hosts whichever view is current; it is the single entry in _children.
        /// </summary>
        Panel _rootContainer = new AlignmentPanel();

        /// <summary>
        /// 创建CustomizableRegion类的实例
        /// </summary>
        public CustomizableRegion()
        {
            // The control becomes the panel's visual parent and no logical parent is given, so the
            // panel is a visual child only.
            _children = new UIElementCollection(this, null);
            _children.Add(_rootContainer);
            Loaded += RegionLoadedHandler;
        }

        public string RegionName
        {
            get { return (string)GetValue(RegionNameProperty); }
            set { SetValue(RegionNameProperty, value); }
        }

        public UIElement DefaultContent
        {
            get { return (UIElement)GetValue(DefaultContentProperty); }
            set { SetValue(DefaultContentProperty, value); }
        }


        /// <summary>
        /// The default is an empty string, which skips all selectors and shows DefaultContent.
        /// </summary>
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.Register("RegionName", typeof(string), typeof(CustomizableRegion), new PropertyMetadata(""));
        public static readonly DependencyProperty DefaultContentProperty = DependencyProperty.Register("DefaultContent", typeof(UIElement), typeof(CustomizableRegion), new PropertyMetadata(null));

        private void RegionLoadedHandler(object sender, RoutedEventArgs e)
        {
            LoadContent();

        }

        private void LoadContent()
        {
            // Only an explicit null reaches this throw, because the registered default is "".
            if (RegionName == null)
            {
                throw new Exception("RegionName不能为空");
            }
            string key = RegionName;
            if (!string.IsNullOrEmpty(key))
            {
                var items = InstanceFactory.Current.GetInstances<ViewSelector>();
                if (items != null)
                {
                    // Filters by exact, case-sensitive name equality.
                    items = items.Where(o => !string.IsNullOrEmpty(o.RegionName) && o.RegionName == RegionName);
                    UIElement result = null;
                    bool selected = false;
                    foreach (var item in items)
                    {
                        UIElement tmpElement;
                        if (item.SelectView(this.DataContext, out tmpElement))
                        {
                            // A second matching selector throws, even if it would pick the same
                            // view, so matches must be mutually exclusive.
                            if (selected)
                            {
                                throw new InvalidOperationException("同时存在两个满足条件的Selector");
                            }
                            selected = true;
                            result = tmpElement;
                        }
                    }
                    // A match with a null view still returns here. The panel keeps whatever it
                    // already showed, and DefaultContent is not used.
                    if (selected)
                    {
                        if (result != null)
                        {
                            // When the view is already shown, the panel is left untouched, so a
                            // repeated Loaded does not clear and re-add it.
                            if (!this._rootContainer.Children.Contains(result))
                            {
                                this._rootContainer.Children.Clear();
                                this._rootContainer.Children.Add(result);
                            }
                        }
                        return;
                    }
                }
            }
            // Reached when no key is set, the factory returns null, or no selector matches; with a
            // null DefaultContent the panel keeps its children.
            if (DefaultContent != null)
            {
                if (!this._rootContainer.Children.Contains(DefaultContent))
                {
                    this._rootContainer.Children.Clear();
                    this._rootContainer.Children.Add(DefaultContent);
                }
            }
        }



        protected override int VisualChildrenCount
        {
            // Always 1, since only the panel is ever added to _children.
            get { return _children.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _children[index];
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            _rootContainer.Measure(availableSize);
            return _rootContainer.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _rootContainer.Arrange(new Rect(finalSize));
            // Reports the panel's rendered size as the final size, so this control is exactly as
            // large as its content arranged.
            return _rootContainer.RenderSize ;
        }
    }
}
