/*
 * Provides item controls that style each generated button by its place among the visible buttons,
 * with separate first, middle, last and lone-button looks. The abstract group holds these four
 * styles, plus orientation and item size, as dependency properties, and installs a style selector
 * in its constructor. When WPF prepares a container, the selector counts the visible items and
 * picks a style by the button's position. It also hooks each button's IsVisibleChanged, so hiding
 * or showing one button restyles every generated button. ButtonGroup and RadioButtonGroup only
 * choose the container type.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Subclasses supply the container type. Every style property defaults to null, so a slot left
    /// unset gives the chosen button no style from the selector.
    /// </summary>
    public abstract class ButtonBaseGroup : ItemsControl
    {
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation",
            typeof(Orientation),
            typeof(ButtonBaseGroup),
            new PropertyMetadata(Orientation.Horizontal));

        public static readonly DependencyProperty FirstButtonStyleProperty =
            DependencyProperty.Register("FirstButtonStyle",
            typeof(Style),
            typeof(ButtonBaseGroup),
            new PropertyMetadata(null));

        public static readonly DependencyProperty MiddleButtonStyleProperty =
            DependencyProperty.Register("MiddleButtonStyle",
            typeof(Style),
            typeof(ButtonBaseGroup),
            new PropertyMetadata(null));

        public static readonly DependencyProperty LastButtonStyleProperty =
            DependencyProperty.Register("LastButtonStyle",
            typeof(Style),
            typeof(ButtonBaseGroup),
            new PropertyMetadata(null));

        public static readonly DependencyProperty SingleButtonStyleProperty =
            DependencyProperty.Register("SingleButtonStyle",
            typeof(Style),
            typeof(ButtonBaseGroup),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ItemWidthProperty =
            DependencyProperty.Register("ItemWidth",
            typeof(double),
            typeof(ButtonBaseGroup),
            new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty ItemHeightProperty =
            DependencyProperty.Register("ItemHeight",
            typeof(double),
            typeof(ButtonBaseGroup),
            new PropertyMetadata(double.NaN));

        public ButtonBaseGroup()
        {
            // Each instance gets its own selector; WPF consults it only while ItemContainerStyle
            // is unset.
            ItemContainerStyleSelector = new ButtonBaseGroupItemStyleSelector();
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public Style FirstButtonStyle
        {
            get { return (Style)GetValue(FirstButtonStyleProperty); }
            set { SetValue(FirstButtonStyleProperty, value); }
        }

        public Style MiddleButtonStyle
        {
            get { return (Style)GetValue(MiddleButtonStyleProperty); }
            set { SetValue(MiddleButtonStyleProperty, value); }
        }

        public Style LastButtonStyle
        {
            get { return (Style)GetValue(LastButtonStyleProperty); }
            set { SetValue(LastButtonStyleProperty, value); }
        }

        public Style SingleButtonStyle
        {
            get { return (Style)GetValue(SingleButtonStyleProperty); }
            set { SetValue(SingleButtonStyleProperty, value); }
        }

        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }
    }

    class ButtonBaseGroupItemStyleSelector : StyleSelector
    {
        /// <summary>
        /// Runs for each container WPF prepares, and again from ButtonIsVisibleChanged. The item
        /// argument is never read, so that handler can pass null.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            ButtonBase btn = container as ButtonBase;
            if (btn == null)
            {
                // Containers must derive from ButtonBase; a call with any other container fails
                // here.
                throw new InvalidOperationException();
            }

            // Removing before adding keeps exactly one subscription per button, even though this
            // method runs many times for the same container.
            btn.IsVisibleChanged -= ButtonIsVisibleChanged;
            btn.IsVisibleChanged += ButtonIsVisibleChanged;

            // A hidden or collapsed button gets no style and is left out of the count below.
            if (btn.Visibility != Visibility.Visible)
            {
                return null;
            }

            ButtonBaseGroup btnGp = ItemsControl.ItemsControlFromItemContainer(container)
                as ButtonBaseGroup;
            if(btnGp == null)
            {
                throw new InvalidOperationException();
            }

            // Each item counts through its container; an item not generated yet counts as itself
            // (a plain data item as visible). With three visible buttons, the first gets
            // FirstButtonStyle, the second MiddleButtonStyle and the third LastButtonStyle.
            var visibleItems = btnGp.Items.Cast<object>()
                .Select(i => btnGp.ItemContainerGenerator.ContainerFromItem(i) ?? i)
                .Where(btnInternal => !(btnInternal is UIElement element) || element.Visibility == Visibility.Visible);

            // visibleItems is a deferred query, so Count, First and Last each re-run it against
            // the current items and visibility.
            int size = visibleItems.Count();
            Style style = null;
            if (size == 1)
            {
                style = btnGp.SingleButtonStyle;
            }
            else if (size > 1)
            {
                // This is a reference comparison, so a plain data item standing in for an
                // ungenerated container never equals btn. For four items with the second
                // collapsed, size is 3: item one gets First, item three Middle and item four Last.
                if (btn == visibleItems.First())
                {
                    style = btnGp.FirstButtonStyle;

                }
                else if (btn == visibleItems.Last())
                {
                    style = btnGp.LastButtonStyle;
                }
                else
                {
                    style = btnGp.MiddleButtonStyle;
                }
            }
            else
            {
                style = null;
            }

            return style;
        }

        /// <summary>
        /// Restyles all generated buttons whenever any one changes visibility, because hiding or
        /// showing a button can move the first, middle or last role to its neighbours.
        /// </summary>
        void ButtonIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var btn = sender as ButtonBase;
            ButtonBaseGroup btnGp =
                ItemsControl.ItemsControlFromItemContainer(btn) as
                ButtonBaseGroup;
            // A button already removed from the group has no owning ButtonBaseGroup, so nothing is
            // restyled.
            if (btnGp == null)
            {
                return;
            }

            // Items without a generated container map to null, which OfType drops, so only
            // realized buttons are restyled here.
            foreach (var item in btnGp.Items.Cast<object>()
                .Select(i => btnGp.ItemContainerGenerator.ContainerFromItem(i))
                .OfType<ButtonBase>())
            {
                // Hidden buttons get a null style here, which clears any style set earlier.
                item.Style = this.SelectStyle(null, item);
            }
        }
    }

    public class ButtonGroup : ButtonBaseGroup
    {
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // A Button placed directly in Items is used as its own container; any other item gets
            // a new Button.
            return item is Button;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new Button();
        }
    }

    public class RadioButtonGroup : ButtonBaseGroup
    {
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // A plain Button item is not its own container here and gets wrapped in a new
            // RadioButton.
            return item is RadioButton;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadioButton();
        }
    }
}
