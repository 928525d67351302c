/*
 * Code-behind for a WPF control that shows a product selector and hides or shows itself. The
 * constructor creates the selector view model and binds it to the root element. Two dependency
 * properties pass new values into that view model through change callbacks. Show and Hide act
 * either on the WinForms ElementHost that holds the control or on the control's own Visibility,
 * based on what FindElementHost returns. The edit and setting buttons build a
 * PeggingProductEditorView, pass it to ShowDialogWindow, and then refresh the selector's product
 * list.
 */
namespace PeltaLin.ProductModule.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms.Integration;
    using System.Windows.Interop;
    using Domain.Objects;
    using Models.PeggingProductEditor;
    using UIKit.Controls;
    using ViewModels.PeggingProductSelector;
    using Views.Controls;

    public partial class PeggingProductSelectorView : UserControl
    {
        /// <summary>
        /// Defaults to ProductSelectorFunctionEntry.Default. WPF does not call the change callback
        /// for the metadata default, so the view model only receives a FunctionEntry once a value
        /// is set.
        /// </summary>
        public static readonly DependencyProperty FunctionEntryProperty = DependencyProperty.Register("FunctionEntry", typeof(ProductSelectorFunctionEntry), typeof(PeggingProductSelectorView), new PropertyMetadata(ProductSelectorFunctionEntry.Default, OnFunctionEntryChanged));
        /// <summary>
        /// Defaults to null. OnHandlerChanged copies each change into the view model's Handler.
        /// </summary>
        public static readonly DependencyProperty HandlerProperty = DependencyProperty.Register("Handler", typeof(IProductHandler), typeof(PeggingProductSelectorView), new PropertyMetadata(null, OnHandlerChanged));
        /// <summary>
        /// Has no change callback, so setting it only stores the value on this control and does not
        /// reach the view model.
        /// </summary>
        public static readonly DependencyProperty OldListMainProperty = DependencyProperty.Register("OldListMain", typeof(bool), typeof(PeggingProductSelectorView), new PropertyMetadata(false));

        /// <summary>
        /// The view model that the root element binds to and that the change callbacks write to. It
        /// is assigned once, in the constructor.
        /// </summary>
        private PeggingProductSelector productSelector;
        public PeggingProductSelectorView()
        {
            InitializeComponent();
            // This runs after InitializeComponent, so root exists. Until this assignment, the
            // change callbacks find the field null and drop the value.
            root.DataContext = productSelector = new PeggingProductSelector()
            {
                ProductDataProvider = new PeggingProductDataProvider(),
            };
        }

        /// <summary>
        /// Hides the whole ElementHost when the control sits inside one whose child is not
        /// RetailHomeView. Otherwise it sets Visibility to Hidden, which keeps the control's layout
        /// space.
        /// </summary>
        private void Hide()
        {
            var ctl = FindElementHost();
            if (ctl != null && ctl.Child.GetType().Name != "RetailHomeView")
            {
                ctl.Hide();
            }
            else
            {
                this.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Mirrors Hide, using the same host test, so a show always undoes the matching kind of
        /// hide.
        /// </summary>
        public void Show()
        {
            var ctl = FindElementHost();
            if (ctl != null && ctl.Child.GetType().Name != "RetailHomeView")
            {
                ctl.Show();
            }
            else
            {
                this.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Returns null when the control has no presentation source, or when the source's root
        /// visual is missing or is a WPF Window. Only a non-Window root inside an HwndSource leads
        /// to the WinForms lookup.
        /// </summary>
        private ElementHost FindElementHost()
        {
            var source = PresentationSource.FromVisual(this) as HwndSource;
            if (source == null)
            {
                return null;
            }
            var visual = source.RootVisual;
            if (visual == null || visual is Window)
            {
                return null;
            }
            // FromChildHandle maps the source's window handle to the WinForms control that owns
            // it, and the direct cast treats that control as an ElementHost.
            var control = System.Windows.Forms.Control.FromChildHandle(source.Handle);
            return (ElementHost)control;
        }

        /// <summary>
        /// Creates a fresh editor view model and gives both of its selectors data providers built
        /// around that same context. It opens the editor at a fixed 1366 by 768 size.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            var context = new PeggingProductEditorViewModel();
            //原来左侧列表
            context.PeggingProductSelector.ProductDataProvider = new PeggingProductEditorDataProvider(context);
            //右侧搜索列表
            context.SearchProductSelector.ProductDataProvider = new PeggingProductEditorSearchProductDataProvider(context)
            {
                SearchPromotionComboEnabled = true
            };
            var view = new PeggingProductEditorView()
            {
                DataContext = context,
                Width = 1366d,
                Height = 768,
            };
            NavigationWindowService.ShowDialogWindow(view);
            // The refresh comes after the dialog call, so the list is reloaded after the editor
            // has been shown.
            productSelector.Products.Refresh();
        }

        public ProductSelectorFunctionEntry FunctionEntry
        {
            get { return (ProductSelectorFunctionEntry)GetValue(FunctionEntryProperty); }
            set { SetValue(FunctionEntryProperty, value); }
        }

        /// <summary>
        /// Ignores any sender that is not this view, and any view whose view model is not yet
        /// created. Otherwise it copies the new value across unchanged.
        /// </summary>
        private static void OnFunctionEntryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as PeggingProductSelectorView;
            if (view != null)
            {
                var productSelector = view.productSelector;
                if (productSelector != null)
                {
                    productSelector.FunctionEntry = (ProductSelectorFunctionEntry)e.NewValue;
                }
            }
        }

        /// <summary>
        /// 处理器
        /// </summary>
        public IProductHandler Handler
        {
            get { return (IProductHandler)GetValue(HandlerProperty); }
            set { SetValue(HandlerProperty, value); }
        }

        /// <summary>
        /// Works the same way as OnFunctionEntryChanged, but for Handler.
        /// </summary>
        private static void OnHandlerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as PeggingProductSelectorView;
            if (view != null)
            {
                var productSelector = view.productSelector;
                if (productSelector != null)
                {
                    productSelector.Handler = (IProductHandler)e.NewValue;
                }
            }
        }

        /// <summary>
        /// Closing hides the control, so it keeps its view model and can be brought back with Show.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// Follows the same steps as btnEdit_Click, opening a new editor and then refreshing the
        /// list.
        /// </summary>
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            var context = new PeggingProductEditorViewModel();
            //原来左侧列表
            context.PeggingProductSelector.ProductDataProvider = new PeggingProductEditorDataProvider(context);
            //右侧搜索列表
            context.SearchProductSelector.ProductDataProvider = new PeggingProductEditorSearchProductDataProvider(context)
            {
                SearchPromotionComboEnabled = true
            };
            var view = new PeggingProductEditorView()
            {
                DataContext = context,
                Width = 1366d,
                Height = 768,
            };
            NavigationWindowService.ShowDialogWindow(view);
            productSelector.Products.Refresh();
        }

        public bool OldListMain
        {
            get { return (bool)GetValue(OldListMainProperty); }
            set { SetValue(OldListMainProperty, value); }
        }


    }

}
