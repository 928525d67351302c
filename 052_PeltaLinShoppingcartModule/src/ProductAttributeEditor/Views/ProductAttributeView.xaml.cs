/*
 * User control that publishes a ProductAttributeEditorService through a dependency property. The
 * service is created and pointed at the control only when the control's Loaded event fires, so the
 * property stays null until then.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.ShoppingcartModule.ProductAttributeEditor.ViewModels;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.ShoppingcartModule.Editors.ProductAttributeEditor;

namespace PeltaLin.ShoppingcartModule.ProductAttributeEditor.Views
{
    public partial class ProductAttributeView : UserControl
    {
        public ProductAttributeView()
        {
            InitializeComponent();
            // Because WPF can raise Loaded more than once, for example after the control is
            // re-added to the tree, each raise replaces the service with a new instance.
            this.Loaded += ProductAttributeView_Loaded;
        }

        private void ProductAttributeView_Loaded(object sender, RoutedEventArgs e)
        {
            var service = new ProductAttributeEditorService();
            service.SetFrameworkElement(this);
            ProductAttributeEditorService = service;
        }

        /// <summary>
        /// Defaults to null and has no change callback, so assigning a value has no side effect
        /// beyond storing it.
        /// </summary>
        public static readonly DependencyProperty ProductAttributeEditorServiceProperty = DependencyProperty.Register("ProductAttributeEditorService", typeof(IProductAttributeEditorService),typeof(ProductAttributeView), new PropertyMetadata(null));

        public IProductAttributeEditorService ProductAttributeEditorService
        {
            get { return (IProductAttributeEditorService)GetValue(ProductAttributeEditorServiceProperty); }
            set { SetValue(ProductAttributeEditorServiceProperty, value); }

        }
    }
}
