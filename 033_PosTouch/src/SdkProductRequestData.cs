/*
 * Builds request data that lists products with quantities and units. SdkProductRequest extends
 * Owner, can take Account and Password from another Owner, and carries header values such as
 * delivery and arrival times, cashier, target user and template ids. Add turns a Product into an
 * SdkProductRequestItem and merges repeats by product uid. ConvertProductToProductRequestItem
 * makes a standalone item with the same field mapping. Each item copies barcode, name, prices,
 * category name, stock and unit from the product and keeps a reference back to it.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class SdkProductRequest : Owner
    {
        private List<SdkProductRequestItem> _sdkProductRequestItems;

        public SdkProductRequest() { }
        /// <summary>
        /// Copies only Account and Password from vUser, and other Owner members keep their
        /// defaults. A null vUser throws NullReferenceException.
        /// </summary>
        public SdkProductRequest(Owner vUser)
        {
            this.Account = vUser.Account;
            this.Password = vUser.Password;
        }

        public long uid { get; set; }
        public DateTime? specifiedDeliveryTime { get; set; }
        public DateTime? specifiedArriveTime { get; set; }
        public decimal? alreadyPayAmount { get; set; }
        public long? cashierUid { get; set; }
        public string remarks { get; set; }

        public long? targetUserId { get; set; }
        public string targetUser { get; set; }

        public long? ProductRequestTemplateUserId { get; set; }
        public long? ProductRequestTemplateUid { get; set; }

        public List<SdkProductRequestItem> sdkProductRequestItems
        {
            // The list is created lazily on first read, so Add can call Find on it without a null
            // check. Assigning null through the setter only makes the next read create a fresh
            // empty list.
            get
            {
                if (_sdkProductRequestItems == null)
                {
                    _sdkProductRequestItems = new List<SdkProductRequestItem>();
                }
                return _sdkProductRequestItems;
            }
            set { _sdkProductRequestItems = value; }
        }

        /// <summary>
        /// Merges p into the item list, keyed by productUid. The first call for a product builds
        /// and appends a new item; later calls only raise that item's quantity. Returns the item it
        /// touched, or null when p is null. Example: with isMoreColorSize true and
        /// RequestProductStock 3, the first call gives quantity 3 and a second call gives 6; with
        /// it false, each call adds 1.
        /// </summary>
        public SdkProductRequestItem Add(Product p,bool isMoreColorSize = false)
        {
            SdkProductRequestItem ri = null;
            if (p != null)
            {
                ri = sdkProductRequestItems.Find((T) => T.productUid == p.uId);
                if (ri == null)
                {
                    ri = new SdkProductRequestItem();
                    ri.barcode = p.barcode;
                    ri.productName = p.name;
                    ri.productPrice = p.sellPrice;
                    ri.buyPrice = p.buyPrice;
                    ri.sellPrice = p.sellPrice;
                    ri.productUid = p.uId;
                    // The ?? operator binds tighter than ?:, so this reads as isMoreColorSize ?
                    // (RequestProductStock ?? 1) : 1, and a null RequestProductStock counts as 1.
                    ri.quantity = isMoreColorSize ? p.RequestProductStock ?? 1 : 1;
                    ri.supplierUid = p.supplierUId;
                    ri.attribute4 = p.attribute4;
                    ri.attribute6 = p.attribute6;


                    // Prefers the category already attached to the product. Only when that
                    // category is missing or has uid 0, and categoryUId is positive, is it looked
                    // up through CategoryManager. If it is still null, an empty Category supplies
                    // the name.
                    Category category = p.sdkCategory;
                    if (category == null || category.uid == 0)
                    {
                        if (p.categoryUId > 0)
                        {
                            category = CategoryManager.GetCategoryByUId(p.categoryUId);
                        }
                    }
                    ri.category = (category ?? new Category()).name;
                    ri.stock = p.stock ?? 0;
                    // A RequestUnit with a positive UId wins. Otherwise the base unit is used;
                    // that path reads p.baseUnit.UId, so baseUnit must not be null.
                    ProductUnit unit = p.RequestUnit;
                    if (unit != null && unit.UId > 0)
                    {
                        ri.productUnitUid = unit.UId;
                        ri.unit = unit.Name;
                    }
                    else
                    {
                        ri.productUnitUid = p.baseUnit.UId;
                        ri.unit = p.baseUnitName;
                    }
                    ri.belongProduct = p;
                    // Appends through the backing field. The list is already non-null here because
                    // the Find call above went through the lazy getter.
                    _sdkProductRequestItems.Add(ri);
                }
                else
                {
                    if (isMoreColorSize)
                    {
                        ri.quantity += p.RequestProductStock ?? 1;
                    }
                    else
                    {
                        ri.quantity++;
                    }
                }

            }
            return ri;
        }

        /// <summary>
        /// Builds an item from p with the same category and unit lookups as Add, but neither
        /// appends it to the list nor merges duplicates. quantity and sellPrice are not set, so
        /// both stay 0. A null p returns null.
        /// </summary>
        public SdkProductRequestItem ConvertProductToProductRequestItem(Product p)
        {
            SdkProductRequestItem ri = null;
            if (p != null)
            {
                ri = new SdkProductRequestItem();
                ri.barcode = p.barcode;
                ri.productName = p.name;
                ri.productPrice = p.sellPrice;
                ri.buyPrice = p.buyPrice;
                ri.productUid = p.uId;
                ri.supplierUid = p.supplierUId;
                ri.attribute4 = p.attribute4;
                ri.attribute6 = p.attribute6;

                Category category = p.sdkCategory;
                if (category == null || category.uid == 0)
                {
                    if (p.categoryUId > 0)
                    {
                        category = CategoryManager.GetCategoryByUId(p.categoryUId);
                    }
                }
                ri.category = (category ?? new Category()).name;
                ri.stock = p.stock ?? 0;
                ProductUnit unit = p.RequestUnit;
                if (unit != null && unit.UId > 0)
                {

                    ri.productUnitUid = unit.UId;
                    ri.unit = unit.Name;
                }
                else
                {
                    ri.productUnitUid = p.baseUnit.UId;
                    ri.unit = p.baseUnitName;
                }
                ri.belongProduct = p;
            }
            return ri;
        }
        
    }

    

    [Serializable]
    class SdkProductRequestItem
    {
        public long productUid { get; set; }
        public decimal quantity { get; set; }
        public long supplierUid { get; set; }
        public long productUnitUid { get; set; }
        /// <summary>
        /// Alias of buyPrice: productUnitPrice reads and writes the same value, so the buyPrice
        /// assignment in Add sets it too.
        /// </summary>
        public decimal productUnitPrice { get { return buyPrice; } set { buyPrice = value; } }
        public string remark { get; set; }

        /// <summary>
        /// From here on the members are internal and hold values copied from the Product.
        /// suggestQuantity is the only public member in this group.
        /// </summary>
        internal string barcode { get; set; }
        internal string productName { get; set; }
        internal decimal productPrice { get; set; }
        internal decimal buyPrice { get; set; }
        internal decimal sellPrice { get; set; }
        internal string category { get; set; }
        internal decimal? stock { get; set; }
        internal string unit { get; set; }
        internal string attribute4 { get; set; }
        public decimal? suggestQuantity { get; set; }
        internal string attribute6 { get; set; }

        /// <summary>
        /// Reference back to the Product the item was built from; both Add and
        /// ConvertProductToProductRequestItem set it.
        /// </summary>
        internal Product belongProduct{get;set;}
      
    }
}
