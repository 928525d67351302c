/*
 * Bundles a product and quantity to be added, with optional context such as a customer pass
 * product uid, barcode, coupons or third-party coupon info. Each constructor fills Product and
 * Quantity plus at most one context source; every other property keeps its default unless the
 * caller assigns it afterwards.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch._Model
{
    public class AddProductModel
    {
        /// <summary>
        /// Chains to the two-argument constructor with quantity zero.
        /// </summary>
        public AddProductModel(Product product)
            : this(product, 0)
        {
        }

        public AddProductModel(Product product, decimal qty)
        {
            Product = product;
            Quantity = qty;
        }
        /// <summary>
        /// Does not chain to another constructor, so every property other than these three keeps
        /// its default.
        /// </summary>
        public AddProductModel(Product product, long? customerPassProductUid, decimal qty)
        {
            Product = product;
            Quantity = qty;
            CustomerPassProductUid = customerPassProductUid;
        }
        public AddProductModel(Product product, decimal qty, ThirdCouponInfo thirdCouponInfo)
        {
            Product = product;
            Quantity = qty;
            ThirdCouponInfo = thirdCouponInfo;
        }
        /// <summary>
        /// Quantity is the coupon count, so three coupons give quantity 3; Count() on a null
        /// sequence throws ArgumentNullException.
        /// </summary>
        public AddProductModel(Product product, IEnumerable<PromotionCoupon> coupons)
            : this(product, coupons.Count(), coupons)
        {
        }

        public AddProductModel(Product product, decimal qty, IEnumerable<PromotionCoupon> coupons)
            : this(product, qty)
        {
            PeltaLinCoupons = coupons;
        }

        /// <summary>
        /// Product and quantity both come from the barcode, so a null barcode throws
        /// NullReferenceException.
        /// </summary>
        public AddProductModel(BarcodeInfo barcode)
        {
            Product = barcode.UseProduct;
            Quantity = barcode.GetWeightOrQuantity();
            BarcodeInfo = barcode;
        }

        public Product Product
        {
            get;
            set;
        }

        public decimal Quantity
        {
            get;
            set;
        }

        public long? CustomerPassProductUid
        {
            get;
            set;
        }

        public BarcodeInfo BarcodeInfo
        {
            get;
            set;
        }

        public Guid AiScanBatchId
        {
            get;
            set;
        }

        public ThirdCouponInfo ThirdCouponInfo
        {
            get;
            set;
        }

        public BaseWindowOwner Owner
        {
            get;
            set;
        }

        public IEnumerable<PromotionCoupon> PeltaLinCoupons
        {
            get;
            set;
        }

        public bool FixedChargePack
        {
            get;
            set;
        }
    }
}
