/*
 * Builds combo product entries from a joined query whose rows carry product, combo and
 * option-package columns together. Create(DataRow) splits one row into a Product, a PromotionCombo
 * and a PromotionOptionPackage. It then overwrites each uid from a separately named column,
 * because the generic uid column belongs to another table. Create(DataTable) does this for every
 * row, and rows that name the same package uid share one PromotionOptionPackage instance.
 */
using PeltaLin.Infrastructure.Extensions;
using System.Collections.Generic;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public partial class PromotionComboProduct
    {
        public PromotionCombo PromotionCombo { get; set; }
        public Product Product { get; set; }
        public PromotionOptionPackage PromotionOptionPackage { get; set; }

        public static PromotionComboProduct Create(DataRow row)
        {
            var product = Product.CreateProduct(row);
            //SELECT pg.* 导致Product里面的uId也跟着被读成了PromotionComboGroup的uid
            //因此这里需要单独读一次
            product.uId = row.GetValue<long>("productUid", 0L);

            //套餐选项
            var promotionOptionPackage = PromotionOptionPackage.Create(row);
            // For the same reason as the product, the package takes its uid from this column and
            // not from the generic uid that PromotionOptionPackage.Create read.
            promotionOptionPackage.Uid = row.GetValue<long>("PromotionOptionPackageUid", 0);

            var promotionCombo = PromotionCombo.Create(row);
            // Likewise, the combo uid comes from promotionComboUid, replacing the generic uid.
            promotionCombo.UId = row.GetValue<long>("promotionComboUid", 0L);

            return new PromotionComboProduct
            {
                Product = product,
                PromotionCombo = promotionCombo,
                PromotionOptionPackage = promotionOptionPackage
            };
        }

        /// <summary>
        /// The dictionary lives for a single call, so packages are shared only within one table.
        /// Example: if three rows have package uid 7, all three point to the package built from the
        /// first of them, while rows with package uid 0 get a null package.
        /// </summary>
        public static List<PromotionComboProduct> Create(DataTable dt)
        {
            Dictionary<long, PromotionOptionPackage> promotionOptionPackages = new Dictionary<long, PromotionOptionPackage>();
            PromotionOptionPackage promotionOptionPackage = null;

            return dt.ToObjects((row) =>
            {
                PromotionComboProduct promotionComboProduct = PromotionComboProduct.Create(row);
                promotionOptionPackage = null;

                // Short-circuit: when the package uid is 0 the lookup is skipped and the variable
                // stays null for this row, which is then assigned below.
                if (promotionComboProduct.PromotionCombo.PromotionOptionPackageUid != 0 && !promotionOptionPackages.TryGetValue(promotionComboProduct.PromotionCombo.PromotionOptionPackageUid, out promotionOptionPackage))
                {
                    promotionOptionPackage = promotionComboProduct.PromotionOptionPackage;
                    // Later rows look up by the combo's PromotionOptionPackageUid, so they find
                    // this instance only when that value equals the package Uid used as the key
                    // here.
                    promotionOptionPackages.Add(promotionOptionPackage.Uid, promotionOptionPackage);
                }
                promotionComboProduct.PromotionOptionPackage = promotionOptionPackage;
                return promotionComboProduct;
            }, true);
        }
    }
}
