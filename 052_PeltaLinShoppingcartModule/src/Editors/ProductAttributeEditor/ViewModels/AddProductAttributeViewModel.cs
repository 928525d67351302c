/*
 * Holds the input of a form that adds one attribute to a product, and saves it.
 * SaveProductAttribute requires a name, then builds a SaveProductAttribute record with a new uid,
 * the current user id and the package uid. It wraps the record with a single mapping to the
 * product and sends the request through IProductServices. Any exception is logged and reported as
 * a false result.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.ShoppingcartModule.Editors.ProductAttributeEditor.ViewModels
{
    public class AddProductAttributeViewModel : Bindable
    {
        private ProductAttributePackage _productAttributePackage;
        private long productUid;
        private string attributeName;
        private decimal attributeValue = 0;
        /// <summary>
        /// The sell limit starts at 99 and may be null.
        /// </summary>
        private int? limitForSell = 99;

        public AddProductAttributeViewModel(ProductAttributePackage productAttributePackage, long productUid)
        {
            _productAttributePackage = productAttributePackage;
            this.productUid = productUid;
        }

        public string AttributeName
        {
            get { return attributeName; }
            set { RaiseNotifyPropertyChanged(ref attributeName, value); }
        }

        public decimal AttributeValue
        {
            get { return attributeValue; }
            set { RaiseNotifyPropertyChanged(ref attributeValue, value); }
        }

        public int? LimitForSell
        {
            get { return limitForSell; }
            set { RaiseNotifyPropertyChanged(ref limitForSell, value); }
        }

        /// <summary>
        /// Re-read from the settings repository on every get; no change notification is raised for
        /// it.
        /// </summary>
        public bool IsKeyboardEnabled
        {
            get
            {
                var settings = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                return settings.EqualsValue(SystemSettingKey.POS_KEYBOARD_ENABLE, "1");
            }
        }

        /// <summary>
        /// Set only once the name check passes, and it keeps the last built record even when the
        /// save fails.
        /// </summary>
        public SaveProductAttribute saveProductAttribute { get; private set; }

        internal bool SaveProductAttribute(out string msg)
        {
            msg = "";
            try
            {
                // Both null and empty names are rejected; a name of only spaces passes.
                if (String.IsNullOrEmpty(attributeName))
                {
                    msg = "请输入口味名称!".Localize("PeltaLin.ShoppingcartModule");
                    return false;
                }
                var productServices = InstanceFactory.Current.GetInstance<IProductServices>();

                this.saveProductAttribute = new SaveProductAttribute();
                // Each save attempt gets a fresh uid, so retrying builds a new record.
                this.saveProductAttribute.uid = Infrastructure.Data.UIdGenerator.CreateNew();
                long userId = 0;
                // If the account's UserId is not numeric, userId is left unset on the record.
                if (Int64.TryParse(SecurityContext.Account.UserId, out userId))
                {
                    this.saveProductAttribute.userId = userId;
                }
                // With no package, packageUid becomes 0.
                this.saveProductAttribute.packageUid = _productAttributePackage?.Uid ?? 0;
                this.saveProductAttribute.attributeGroup = "标签";
                this.saveProductAttribute.attributeName = attributeName;
                // The decimal is stored as text through ToString, which follows the current
                // culture; 1.5 can become "1,5" in some cultures.
                this.saveProductAttribute.attributeValue = attributeValue.ToString();
                this.saveProductAttribute.limitForSell = limitForSell;
                this.saveProductAttribute.fixedPrice = 1;

                AttributeAndMapping attributeAndMapping = new AttributeAndMapping();
                attributeAndMapping.attribute = saveProductAttribute;
                attributeAndMapping.mappingProducts = new List<MappingProduct>() { new MappingProduct() { productUid = productUid } };
                var attributeAndMappingList = new List<AttributeAndMapping>() { attributeAndMapping };
                SaveProductAttributeRequestModel requestModel = new SaveProductAttributeRequestModel()
                {
                    attributeAndMappingList = attributeAndMappingList
                };

                // The result and msg both come from the product service.
                return productServices.SaveProductAttribute(requestModel, ref msg);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"新增口味项报错:{ex}");
            }
            return false;
        }
    }
}
