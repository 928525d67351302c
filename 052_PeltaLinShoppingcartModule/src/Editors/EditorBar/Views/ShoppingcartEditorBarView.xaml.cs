/*
 * Hosts the editor bar control. It creates its ShoppingcartEditorBarViewModel, uses one template
 * selector for both inline and overflow items, and passes the bound ShoppingcartInstance to the
 * view model. The cart is forwarded only while the control is visible, and hiding the control
 * detaches it by passing null. On Loaded it loads the bar items with the window handle and
 * registers each item's shortcut keys.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.ShortcutKey;

using PeltaLin.ShoppingcartModule.Editors.EditorBar.ViewModels;
using PeltaLin.ShoppingcartModule.Editors.EditorBar.Models;

namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Views
{
    /// <summary>
    /// ShoppingcartEditorBarView.xaml 的交互逻辑
    /// </summary>
    public partial class ShoppingcartEditorBarView : UserControl
    {
        private ShoppingcartEditorBarViewModel viewModel;


        /// <summary>
        /// Changes reach the view model only through OnShoppingcartInstanceChanged, and only while
        /// the control is visible.
        /// </summary>
        public static readonly DependencyProperty ShoppingcartInstanceProperty =
            DependencyProperty.Register("ShoppingcartInstance", typeof(IShoppingcart), typeof(ShoppingcartEditorBarView), new PropertyMetadata(null, OnShoppingcartInstanceChanged));

        public ShoppingcartEditorBarView()
        {
            InitializeComponent();

			this.gPanel.DataContext = this.viewModel = new ShoppingcartEditorBarViewModel();            
            ((ItemsControl)this.pitems).ItemTemplateSelector = new ShoppingcartEditorBarItemTemplateSelector();

            // The same selector instance is used so entries moved to overflow render with the same
            // templates as inline ones.
            this.pitems.OverflowItemTemplateSelector = ((ItemsControl)this.pitems).ItemTemplateSelector;
           
            this.Loaded += ShoppingcartEditorBarView_Loaded;

            this.IsVisibleChanged += ShoppingcartEditorBarView_IsVisibleChanged;
        }

        void ShoppingcartEditorBarView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!this.IsVisible)
            {
                // Passing null unsubscribes from the cart's events and tells every item there is
                // no cart, which disables items such as the coupon button.
                this.viewModel.UpdateShoppingcartInstance(null);
            }
            else
            {
                this.viewModel.UpdateShoppingcartInstance(ShoppingcartInstance);
            }
        }

        public IShoppingcart ShoppingcartInstance
        {
            get { return (IShoppingcart)GetValue(ShoppingcartInstanceProperty); }
            set { SetValue(ShoppingcartInstanceProperty, value); }
        }

        private static void OnShoppingcartInstanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as ShoppingcartEditorBarView;
            // While hidden, a new value is only stored; IsVisibleChanged forwards it when the
            // control becomes visible again.
            if (view != null && view.IsVisible)
            {
                view.viewModel.UpdateShoppingcartInstance(e.NewValue as IShoppingcart);
            }
        }

        void ShoppingcartEditorBarView_Loaded(object sender, RoutedEventArgs e)
        {
			if (this.viewModel != null)
			{
                var owner = PeltaLin.UIKit.Util.WindowUtility.GetWindowHandle(this);
				// A missing handle becomes IntPtr.Zero; LoadDatas stores it as BarOwner for later
				// config reloads.
				this.viewModel.LoadDatas(owner == null ? IntPtr.Zero : owner.Value);
                foreach (var item in this.viewModel.Items)
                {
                    var info = item.EditorBarItem.GetShortcutKeyInfos();
                    if (info != null)
                    {
                        foreach(var i in info)
                        {
                            // A null list adds nothing, and entries whose HotKeyId is None are
                            // skipped.
                            if (i.HotKeyId != HotKeyActionType.None)
                                this.AddShortcutKeyPreview(i);
                        }
                    }
                }
			}
        }
    }
}
