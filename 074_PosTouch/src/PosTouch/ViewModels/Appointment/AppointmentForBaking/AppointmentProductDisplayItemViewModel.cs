/*
 * Presents either one appointment product or all products of one promotion combo as a single row
 * in the appointment product list, so the view binds to one shape. For a normal row, each property
 * reads from or writes to ProductItem. For a combo row, properties are computed over ProductItems:
 * a value is shown only when every child agrees, and a write goes to every child. Instances are
 * built only through CreateProduct or CreatePromotionCombo. The combo factory fills name, price
 * and quantity from the first child's package, falling back to the promotion combo repository.
 * Quantity edits scale the children and then ask the parent view model to recompute discounts, and
 * removal goes through the parent using the group and batch uids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Windows.Forms;

namespace PosTouch.ViewModels.Appointment.AppointmentForBaking
{
    /// <summary>
    /// 预约开单 - 商品列表展示项（普通商品 / 促销套餐分组）
    /// </summary>
    public class AppointmentProductDisplayItemViewModel : Bindable
    {
        /// <summary>
        /// Parent list view model, used for combo removal and for recomputing amounts after a combo
        /// quantity change. CreateProduct passes a null parent when its product is null, and
        /// RemovePromotionComboGroup then does nothing.
        /// </summary>
        private readonly AppointmentProductItemsViewModel parentViewModel;

        /// <summary>
        /// The constructor is private, so rows come only from the two factories. ProductItems
        /// starts as an empty list, so the aggregating getters see a list unless a caller later
        /// assigns null.
        /// </summary>
        private AppointmentProductDisplayItemViewModel(AppointmentProductItemsViewModel parentViewModel)
        {
            this.parentViewModel = parentViewModel;
            ProductItems = new List<AppointmentProductViewModel>();
        }

        public static AppointmentProductDisplayItemViewModel CreateProduct(AppointmentProductViewModel product, int idx)
        {
            // The row takes its parent from the product itself. A null product gives a row with a
            // null ProductItem and an empty ProductItems, so Name reads "" and Price and Quantity
            // read 0.
            var item = new AppointmentProductDisplayItemViewModel(product?.parentViewModel)
            {
                Idx = idx,
                ProductItem = product,
                ProductItems = product == null ? new List<AppointmentProductViewModel>() : new List<AppointmentProductViewModel> { product }
            };

            return item;
        }

        public static AppointmentProductDisplayItemViewModel CreatePromotionCombo(
            AppointmentProductItemsViewModel parentViewModel,
            List<AppointmentProductViewModel> products,
            int idx)
        {
            // The given products list is stored by reference rather than copied. Adding to or
            // removing from that list later changes what this row aggregates over.
            var item = new AppointmentProductDisplayItemViewModel(parentViewModel)
            {
                Idx = idx,
                IsPromotionComboGroup = true,
                ProductItems = products == null ? new List<AppointmentProductViewModel>() : products
            };

            // Must run after ProductItems is assigned, because the combo name, price, quantity and
            // group uid are all read from the first child.
            item.InitPromotionComboInfo();

            return item;
        }

        public int Idx { get; set; }

        /// <summary>
        /// 是否促销套餐分组展示项（false = 普通商品）
        /// </summary>
        public bool IsPromotionComboGroup { get; set; }

        /// <summary>
        /// 是否普通商品展示项
        /// </summary>
        public bool IsNormalProduct
        {
            get { return !IsPromotionComboGroup; }
        }

        /// <summary>
        /// 普通商品项（套餐展示项为 null）
        /// </summary>
        public AppointmentProductViewModel ProductItem { get; set; }

        /// <summary>
        /// 套餐内子商品集合（普通商品展示项也包含一个 ProductItem，便于复用原有逻辑）
        /// </summary>
        public List<AppointmentProductViewModel> ProductItems { get; set; }

        // ---------------------------
        // Common UI properties
        // ---------------------------

        public string Name
        {
            get
            {
                if (IsPromotionComboGroup)
                {
                    return ComboName;
                }

                return ProductItem == null ? string.Empty : ProductItem.Name;
            }
        }

        /// <summary>
        /// Price and Quantity split the same way as Name. Combo rows return ComboPrice and
        /// ComboQuantity, set by InitPromotionComboInfo or by a quantity change. Normal rows read
        /// the product, or 0 when there is none.
        /// </summary>
        public decimal Price
        {
            get
            {
                if (IsPromotionComboGroup)
                {
                    return ComboPrice;
                }

                return ProductItem == null ? 0m : ProductItem.Price;
            }
        }

        public decimal Quantity
        {
            get
            {
                if (IsPromotionComboGroup)
                {
                    return ComboQuantity;
                }

                return ProductItem == null ? 0m : ProductItem.Quantity;
            }
        }

        /// <summary>
        /// Exposed as a double for the quantity editor. For a combo, the getter returns
        /// ComboQuantity and the setter goes through ChangePromotionComboQuantity. For a normal
        /// row, the write goes to the product's own EditableQuantity.
        /// </summary>
        public double EditableQuantity
        {
            get
            {
                return (double)Quantity;
            }
            set
            {
                if (IsPromotionComboGroup)
                {
                    ChangePromotionComboQuantity(Convert.ToDecimal(value));
                    return;
                }

                if (ProductItem != null)
                {
                    ProductItem.EditableQuantity = value;
                }
            }
        }

        public bool IsEanbaleQuantity
        {
            get
            {
                if (IsPromotionComboGroup)
                {
                    // A combo's quantity is editable as soon as any one non-null child allows
                    // editing.
                    return ProductItems != null && ProductItems.Any(o => o != null && o.IsEanbaleQuantity);
                }

                return ProductItem != null && ProductItem.IsEanbaleQuantity;
            }
        }

        public List<AppointmentProductAttributeViewModel> ProductAttributeItems
        {
            get
            {
                // Attributes come only from normal products. Combo rows get a new empty list on
                // each read, so edits to that list are lost.
                if (!IsPromotionComboGroup && ProductItem != null)
                {
                    return ProductItem.ProductAttributeItems;
                }

                return new List<AppointmentProductAttributeViewModel>();
            }
        }

        // 跨店打印信息（展示层汇总）
        public bool CanShowPrintCrossStoreSection
        {
            get
            {
                if (IsPromotionComboGroup)
                {
                    return ProductItems != null && ProductItems.Any(o => o != null && o.CanShowPrintCrossStoreSection);
                }

                return ProductItem != null && ProductItem.CanShowPrintCrossStoreSection;
            }
        }

        public string ShowPrintCrossStoreName
        {
            get
            {
                if (!IsPromotionComboGroup)
                {
                    return ProductItem == null ? string.Empty : ProductItem.ShowPrintCrossStoreName;
                }

                // Only children with a PrintCrossStore are considered. If two children name the
                // same store, that name is shown; if they name different stores, the result is "".
                var names = ProductItems == null
                    ? new List<string>()
                    : ProductItems
                        .Where(o => o != null && o.PrintCrossStore != null)
                        .Select(o => o.ShowPrintCrossStoreName)
                        .Distinct()
                        .ToList();

                return names.Count == 1 ? names[0] : string.Empty;
            }
        }

        public List<UserPrinter> ItemCrossStoreUserPrinterList
        {
            get
            {
                // Both kinds of row take the printer list from the first non-null child, so for a
                // combo it belongs to that child alone.
                var first = ProductItems == null
                    ? null
                    : ProductItems.FirstOrDefault(o => o != null);

                return first == null ? new List<UserPrinter>() : first.ItemCrossStoreUserPrinterList;
            }
        }

        public long SelectedPrintCrossStoreUid
        {
            get
            {
                if (!IsPromotionComboGroup)
                {
                    return ProductItem == null ? 0L : ProductItem.SelectedPrintCrossStoreUid;
                }

                // For a combo, the getter returns the uid shared by all non-null children, or 0
                // when they differ. The setter writes one uid to every child, so choosing a store
                // on a combo applies to the whole group.
                var uids = ProductItems == null
                    ? new List<long>()
                    : ProductItems.Where(o => o != null).Select(o => o.SelectedPrintCrossStoreUid).Distinct().ToList();
                return uids.Count == 1 ? uids[0] : 0L;
            }
            set
            {
                if (!IsPromotionComboGroup)
                {
                    if (ProductItem != null)
                    {
                        ProductItem.SelectedPrintCrossStoreUid = value;
                    }
                    return;
                }

                if (ProductItems == null)
                {
                    return;
                }

                foreach (var product in ProductItems.Where(o => o != null))
                {
                    product.SelectedPrintCrossStoreUid = value;
                }
            }
        }

        // Greetings
        public bool CanShowGreetingsSection
        {
            get
            {
                if (IsPromotionComboGroup)
                {
                    return ProductItems != null && ProductItems.Any(o => o != null && o.CanShowGreetingsSection);
                }

                return ProductItem != null && ProductItem.CanShowGreetingsSection;
            }
        }

        public string Greetings
        {
            get
            {
                if (!IsPromotionComboGroup)
                {
                    return ProductItem == null ? string.Empty : ProductItem.Greetings;
                }

                // Blank greetings are ignored when aggregating. For example, one child with
                // "Happy" and another blank shows "Happy". The setter then overwrites every
                // non-null child, blank ones included.
                var values = ProductItems == null
                    ? new List<string>()
                    : ProductItems.Where(o => o != null && !string.IsNullOrWhiteSpace(o.Greetings)).Select(o => o.Greetings).Distinct().ToList();

                return values.Count == 1 ? values[0] : string.Empty;
            }
            set
            {
                if (!IsPromotionComboGroup)
                {
                    if (ProductItem != null)
                    {
                        ProductItem.Greetings = value;
                    }
                    return;
                }

                if (ProductItems == null)
                {
                    return;
                }

                foreach (var product in ProductItems.Where(o => o != null))
                {
                    product.Greetings = value;
                }
            }
        }

        // 自定义图片
        public bool CanShowCustomImagesSection
        {
            get
            {
                // A combo shows the custom images section exactly when it can be removed, that is,
                // when any child has quantity editing enabled.
                return IsPromotionComboGroup ? CanRemovePromotionComboGroup : (ProductItem != null && ProductItem.CanShowCustomImagesSection);
            }
        }

        public string CustomImagesText
        {
            // Always reads ProductItem, so combo rows, whose ProductItem is null, show "".
            get { return ProductItem == null ? string.Empty : ProductItem.CustomImagesText; }
        }

        public bool CanEditCustomImages
        {
            get { return !IsPromotionComboGroup && ProductItem != null && ProductItem.CanEditCustomImages; }
        }

        // ---------------------------
        // Promotion combo group specific
        // ---------------------------

        public string ComboName { get; set; }

        public decimal ComboPrice { get; set; }

        public decimal ComboQuantity { get; set; }

        public bool CanRemovePromotionComboGroup
        {
            get
            {
                // True only for combo rows that contain at least one child with quantity editing
                // enabled.
                return IsPromotionComboGroup && ProductItems != null && ProductItems.Any(o => o != null && o.IsEanbaleQuantity);
            }
        }

        public long GroupBatchUid
        {
            get
            {
                // Both group uids are taken from the first entry in ProductItems, with no null
                // filtering. A null first entry yields 0.
                var first = ProductItems == null ? null : ProductItems.FirstOrDefault();
                return GetPromotionComboGroupBatchUid(first);
            }
        }

        public long PromotionComboGroupUid
        {
            get
            {
                var first = ProductItems == null ? null : ProductItems.FirstOrDefault();
                return GetPromotionComboGroupUid(first);
            }
        }

        public void RemovePromotionComboGroup()
        {
            if (parentViewModel == null)
            {
                return;
            }

            // The parent removes the group by matching both the promotion combo group uid and the
            // batch uid.
            parentViewModel.RemovePromotionComboGroup(PromotionComboGroupUid, GroupBatchUid);
        }

        /// <summary>
        /// 点击“X”按钮的统一入口（分流到普通商品 / 套餐删除）
        /// </summary>
        public void RemoveTicketItem()
        {
            if (IsPromotionComboGroup)
            {
                RemovePromotionComboGroup();
                return;
            }

            if (ProductItem != null)
            {
                ProductItem.RemoveTicketItem();
            }
        }

        public void AddCustomImages()
        {
            if (ProductItem != null)
            {
                ProductItem.AddCustomImages();
            }
        }

        public void ProductPrice()
        {
            if (!IsPromotionComboGroup && ProductItem != null)
            {
                ProductItem.ProductPrice();
            }
        }

        /// <summary>
        /// Scales every child in proportion to the combo count. For example, a child with Quantity
        /// 2 in a combo of 1 becomes 2 / 1 × 3 = 6 when the combo is set to 3.
        /// </summary>
        private void ChangePromotionComboQuantity(decimal newQuantity)
        {
            if (!IsPromotionComboGroup || ProductItems == null || ProductItems.Count == 0)
            {
                return;
            }

            // An unchanged value returns early, so the discount calculation is not re-run.
            if (ComboQuantity == newQuantity)
            {
                return;
            }

            // A quantity of 0 does not scale anything. If the user cancels the confirmation, both
            // the children and ComboQuantity keep their old values.
            if (newQuantity == 0m)
            {
                // 数量改为 0 → 弹窗确认，确认后删除套餐
                var msg = string.Format("套餐{0}数量为0，是否删除？".Localize(), ComboName);
                if (AppMessageBox.Show(msg, "删除".Localize(), "取消".Localize()) == DialogResult.OK)
                {
                    RemovePromotionComboGroup();
                }

                return;
            }

            // A ComboQuantity of 0 or less is treated as 1, so the division in the loop never
            // divides by zero.
            var oldQty = ComboQuantity <= 0 ? 1m : ComboQuantity;

            foreach (var product in ProductItems.Where(o => o != null))
            {
                product.Quantity = product.Quantity / oldQty * newQuantity;

                // The package records the combo count, not the child's scaled quantity, in both
                // Qty and ExpectQty.
                if (product.TicketItem != null && product.TicketItem.Package != null)
                {
                    product.TicketItem.Package.Qty = newQuantity;
                    product.TicketItem.Package.ExpectQty = newQuantity;
                }
            }

            // Updated only after the loop, because the scaling divides by the previous combo count
            // held in oldQty.
            ComboQuantity = newQuantity;

            // 复用既有整单折扣计算逻辑（同时会触发基于促销组件的金额计算）
            parentViewModel?.Discount(100, false);
        }

        /// <summary>
        /// Fills the combo fields in three stages. First the first child's package is read, with
        /// quantity defaulting to 1 when there is no package or no Qty. Next, if the name is blank
        /// or the price is 0 or less, the promotion combo group is looked up by uid. Finally the
        /// localized "套餐" name and the sum of the children's TotalPrice are used as last defaults.
        /// </summary>
        private void InitPromotionComboInfo()
        {
            var first = ProductItems == null ? null : ProductItems.FirstOrDefault();
            var package = first != null && first.TicketItem != null ? first.TicketItem.Package : null;

            ComboName = package == null ? string.Empty : package.Name;
            ComboPrice = package == null ? 0m : package.Price.GetValueOrDefault(0m);
            ComboQuantity = package == null ? 1m : package.Qty.GetValueOrDefault(1m);

            // 兜底：从促销套餐分组补齐
            if (string.IsNullOrWhiteSpace(ComboName) || ComboPrice <= 0m)
            {
                // A uid of 0 or less skips the repository lookup and goes straight to the
                // defaults.
                var uid = PromotionComboGroupUid;
                if (uid > 0)
                {
                    // The repository is resolved from ObjectsContainer on each call, and only when
                    // one of the fallbacks is needed.
                    var promotionComboRepository = ObjectsContainer.GetObject<IPromotionComboRepository>(false);
                    var comboGroup = promotionComboRepository.GetPromotionComboGroup(uid);
                    if (comboGroup != null)
                    {
                        if (string.IsNullOrWhiteSpace(ComboName))
                        {
                            ComboName = comboGroup.comboName;
                        }

                        if (ComboPrice <= 0m)
                        {
                            ComboPrice = comboGroup.comboPrice;
                        }
                    }
                }

                if (string.IsNullOrWhiteSpace(ComboName))
                {
                    ComboName = "套餐".Localize();
                }

                // The summed TotalPrice is used only when neither the package nor the combo group
                // supplied a positive price.
                if (ComboPrice <= 0m && ProductItems != null)
                {
                    ComboPrice = ProductItems.Sum(o => o.TotalPrice);
                }
            }
        }

        /// <summary>
        /// Looks for the group uid in order of precedence: the package's PromotionComboGroupUId
        /// when positive, then the product's own PromotionComboGroupUid when positive, then
        /// TicketItem.GroupUId returned as is. It returns 0 when there is no product or no
        /// TicketItem.
        /// </summary>
        private static long GetPromotionComboGroupUid(AppointmentProductViewModel product)
        {
            if (product == null)
            {
                return 0L;
            }

            if (product.TicketItem != null && product.TicketItem.Package != null && product.TicketItem.Package.PromotionComboGroupUId > 0)
            {
                return product.TicketItem.Package.PromotionComboGroupUId;
            }

            if (product.PromotionComboGroupUid > 0)
            {
                return product.PromotionComboGroupUid;
            }

            return product.TicketItem == null ? 0L : product.TicketItem.GroupUId;
        }

        /// <summary>
        /// Uses the same precedence as the group uid: the package's GroupBatchUId, then the
        /// product's GroupBatchUid, then TicketItem.GroupBatchUId. It returns 0 when there is no
        /// product or no TicketItem.
        /// </summary>
        private static long GetPromotionComboGroupBatchUid(AppointmentProductViewModel product)
        {
            if (product == null)
            {
                return 0L;
            }

            if (product.TicketItem != null && product.TicketItem.Package != null && product.TicketItem.Package.GroupBatchUId > 0)
            {
                return product.TicketItem.Package.GroupBatchUId;
            }

            if (product.GroupBatchUid > 0)
            {
                return product.GroupBatchUid;
            }

            return product.TicketItem == null ? 0L : product.TicketItem.GroupBatchUId;
        }
    }
}
