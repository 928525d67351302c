/*
 * Code-behind for the attribute group view, handling two actions. Checking an attribute toggle
 * asks the item's view model to check flavor stock; if the check fails, the error is shown as an
 * alert and the toggle is cleared. The create button opens a modal add-attribute dialog. When the
 * dialog is confirmed and returns a saved attribute, a copy of that attribute is appended to the
 * group's Attributes. Alerts go through a message controller that is resolved in the constructor.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.ShoppingcartModule.Editors.ProductAttributeEditor.ViewModels;
using PeltaLin.ShoppingcartModule.Editors.ProductAttributeEditor.Views;
using PeltaLin.ShoppingcartModule.ProductAttributeEditor.ViewModels;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PeltaLin.ShoppingcartModule.ProductAttributeEditor.Views
{
    /// <summary>
    /// ProductAttributeGroupView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductAttributeGroupView : UserControl
    {
        private IMessageController messageController;

        public ProductAttributeGroupView()
        {
            InitializeComponent();
            // Resolved once per view, and SetOwner binds the controller to this control before any
            // handler can raise an alert.
            messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            messageController.SetOwner(this);
        }

        private void btnAttribute1_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton btn = sender as ToggleButton;

            if(btn != null)
            {
                // Only a toggle that is now checked gets validated, and a null IsChecked counts as
                // unchecked.
                if (btn.IsChecked.GetValueOrDefault())
                {
                    ProductAttributeItemViewModel productAttributeItem = btn.DataContext as ProductAttributeItemViewModel;
                    string error;
                    // FlavorProductStock returns false on failure and puts the message in error;
                    // when the DataContext is not an item view model, the check is skipped and the
                    // toggle stays checked.
                    if(productAttributeItem != null && !productAttributeItem.FlavorProductStock(productAttributeItem.ProductNumber, out error))
                    {
                        messageController.Alert(error);
                        // Setting IsChecked back to false undoes the user's selection, so an
                        // attribute that fails the stock check does not stay selected.
                        btn.IsChecked = false;
                    }
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btnCreateProductAttribute = sender as Button;
            if (btnCreateProductAttribute != null)
            {
                if (btnCreateProductAttribute.DataContext is ProductAttributeGroupViewModel)
                {
                    var productAttributeGroup = btnCreateProductAttribute.DataContext as ProductAttributeGroupViewModel;
                    if (productAttributeGroup != null)
                    {
                        ProductAttributePackage productAttributePackage = productAttributeGroup._productAttributePackage;
                        // The product uid falls back to 0 when the group has no attribute view
                        // model or that model has no product.
                        var addProductAttributeViewModel = new AddProductAttributeViewModel(productAttributePackage, productAttributeGroup.productAttributeViewModel?.product?.uId ?? 0);
                        var addProductAttributeView = new AddProductAttributeView();
                        // The dialog is owned by the window that hosts this control, which keeps
                        // it on top of that window while it is shown.
                        addProductAttributeView.SetOwner(Window.GetWindow(this));
                        addProductAttributeView.DataContext = addProductAttributeViewModel;
                        // ShowDialog blocks until the dialog closes and returns a nullable bool,
                        // so a null result is treated like a cancel.
                        var result = addProductAttributeView.ShowDialog();

                        // An attribute is added only when the user confirms and the dialog view
                        // model holds a saved attribute; a cancel or a close adds nothing.
                        if ((result == true) && (addProductAttributeViewModel.saveProductAttribute != null ))
                        {
                            // Copies the saved attribute's fields into a new domain object, except
                            // fixedPrice, which is set to 1 instead of being copied.
                            var productAttributeItem = new Domain.Objects.ProductAttribute
                            {
                                uid = addProductAttributeViewModel.saveProductAttribute.uid,
                                attributeName = addProductAttributeViewModel.saveProductAttribute.attributeName,
                                packageUid = addProductAttributeViewModel.saveProductAttribute.packageUid,
                                attributeGroup = addProductAttributeViewModel.saveProductAttribute.attributeGroup,
                                attributeValue = addProductAttributeViewModel.saveProductAttribute.attributeValue,
                                limitForSell = addProductAttributeViewModel.saveProductAttribute.limitForSell,
                                fixedPrice = 1
                            };

                            // The new item is built with this group as its parent and appended
                            // after the group's existing attributes.
                            productAttributeGroup.Attributes.Add(new ProductAttributeItemViewModel(productAttributeItem, productAttributeGroup));
                        }

                    }
                }

            }   
        }
    }
}
