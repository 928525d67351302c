/*
 * Hosts arbitrary UI elements over an adorned element inside one panel, which is the adorner's
 * only visual child. Callers add, remove, test and clear controls through that panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    public class ControlContainerAdorner : Adorner
    {
        private UIElementCollection _children;
        private Panel _container = new AlignmentPanel();

        public ControlContainerAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            // The collection makes the adorner the panel's visual parent; the null logical parent
            // keeps the panel out of the logical tree.
            _children = new UIElementCollection(this, null);
            _children.Add(_container);
        }

        public void AddControl(UIElement control)
        {
            _container.Children.Add(control);
        }

        public void RemoveControl(UIElement control)
        {
            _container.Children.Remove(control);
        }

        public bool ContainsControl(UIElement control)
        {
            return _container.Children.Contains(control);
        }

        public void ClearControl()
        {
            _container.Children.Clear();
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return _children.Count;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _children[index];
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Sizes the adorner to the adorned element's unconstrained desired size, not to the
            // panel's content.
            this.AdornedElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return this.AdornedElement.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The panel fills the whole adorner area.
            _container.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
