/*
 * Builds the attribute-selection view model for a product and hands it to a view. Init loads the
 * product's attribute mappings, then the attributes those mappings name, then those attributes'
 * packages. It bundles them in ProductAttributeData and sets the view model as DataContext if
 * SetFrameworkElement was called earlier. GetSelectedProductAttributes and Validate both read from
 * that view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.ShoppingcartModule.ProductAttributeEditor.ViewModels;
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Models;

namespace PeltaLin.ShoppingcartModule.Editors.ProductAttributeEditor
{
    public class ProductAttributeEditorService : IProductAttributeEditorService
    {
        private System.Windows.FrameworkElement _frameworkElement;
        private ProductAttributeViewModel _productAttributeViewModel;

        public void Init(Product product, IEnumerable<ProductAttribute> productAttributes, ITicketItemService ticketItemService=null)
        {
            // A null product or a uId of 0 or less skips loading. The previous view model is kept,
            // so the element gets whatever was built before, or null.
            if (product?.uId > 0)
            {
                var productAttributeRepository = InstanceFactory.Current.GetInstance<IProductAttributeRepository>();
                // Each query feeds the next: mappings give attribute uids, and attributes give
                // package uids.
                IEnumerable<ProductAttributeMapping> productAttributeMappingList = productAttributeRepository.GetProductAttributeMappings(new[] { product.uId });
                var productAttributeUids = productAttributeMappingList.Select(o => o.productAttributeUid).ToArray();
                List<ProductAttribute> productAttributeList = productAttributeRepository.GetProductAttributes(productAttributeUids).ToList();
                var productAttributePackageUids = productAttributeList.Select(o => o.packageUid).ToArray();
                List<ProductAttributePackage> productAttributePackageList = productAttributeRepository.GetProductAttributePackages(productAttributePackageUids).ToList();
                var productAttributeData = new ProductAttributeData(productAttributeMappingList, productAttributeList, productAttributePackageList);

                _productAttributeViewModel = new ProductAttributeViewModel(product, productAttributes, productAttributeData, ticketItemService);
            }

            // The DataContext is set only here, so an element supplied after Init is not bound
            // until Init runs again.
            if (_frameworkElement != null)
            {
                _frameworkElement.DataContext = _productAttributeViewModel;
            }

        }

        public void SetFrameworkElement(System.Windows.FrameworkElement element)
        {
            _frameworkElement = element;
        }

        public IEnumerable<ProductAttribute> GetSelectedProductAttributes()
        {
            // Returns null until Init has built a view model.
            return _productAttributeViewModel?.GetSelectedProductAttributes();
        }

        public bool Validate(out string msg)
        {
            msg = String.Empty;
            // With no view model, validation passes and msg stays empty.
            return _productAttributeViewModel == null || _productAttributeViewModel.Validate(out msg);
        }
    }
}
