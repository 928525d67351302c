/*
 * Request bodies for saving one product category or adding several at once, plus the category
 * shape they carry. Both requests copy account and password from an Owner. A ProductCategory can
 * be built with a freshly generated uid and then mapped field by field into a Category through
 * toCategory.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class ProductCategorySaveRequestModel : BaseApiModel
    {
        public ProductCategorySaveRequestModel() { }
        public ProductCategorySaveRequestModel(Owner user) {
            account = user.Account;
            password = user.Password;
        }
        public ProductCategory productCategory { get; set; }
    }
    [Serializable]
    class ProductCategoryBatchAddRequestModel : BaseApiModel
    {
        public ProductCategoryBatchAddRequestModel() { }
        public ProductCategoryBatchAddRequestModel(Owner user)
        {
            account = user.Account;
            password = user.Password;
        }
        public List<ProductCategory> productCategorys { get; set; }
    }

    [Serializable]
    class ProductCategory
    {
        public ProductCategory() { }

        public ProductCategory(string name, int enable, int? categoryType)
        {
            // Each call generates a new uid, so building the same name twice gives two separate
            // categories; categoryParentUid and categoryOrder stay 0 until set.
            this.categoryUid = UIdGenerator.CreateNew();
            this.categoryName = name;
            this.categoryType = categoryType;
            this.enable = enable;
        }

        public long categoryUid { get; set; }
        public long categoryParentUid { get; set; }
        
        public string categoryName { get; set; }
     
        public int enable { get; set; }
     
        public int categoryOrder { get; set; }

        public int? categoryType { get; set; }

        public Category toCategory() {
            Category category = new Category();			
            category.categoryOrder = categoryOrder;
		    // The creation time is the local clock at the moment of conversion, so converting the
		    // same object twice gives two different timestamps.
		    category.createdDatetime = DateTime.Now;
		    category.enable = enable;
		    category.name = categoryName;
		    category.parentId = categoryParentUid;
		    category.uid = this.categoryUid;		    
            category.categoryType = categoryType;
            return category;
        }
    }
}
