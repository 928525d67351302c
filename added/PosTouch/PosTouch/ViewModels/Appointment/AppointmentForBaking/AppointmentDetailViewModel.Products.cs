using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;

namespace PosTouch.ViewModels.Appointment.AppointmentForBaking
{
    /// <summary>
    /// The products picked for a cake order (AppointmentDetailProductInput, the order's product
    /// selector): they join the order's lines (AppointmentProducts).
    /// </summary>
    public partial class AppointmentDetailViewModel
    {
        /// <summary>A product picked: one more of it (a line of its own the first time).</summary>
        public void AddSelectedProduct(Product product)
        {
            if (product == null) return;
            var products = AppointmentProducts ?? (AppointmentProducts = new List<AppointmentProduct>());
            var line = products.FirstOrDefault(o => o.productUid == product.uId && o.groupBatchUid == 0 && o.promotionComboGroupUid == 0);
            if (line == null)
            {
                line = new AppointmentProduct(product.uId, 0)
                {
                    barcode = product.barcode,
                    sellPrice = product.sellPrice,
                    ProductName = product.name,
                    attribute4 = product.attribute4,
                };
                products.Add(line);
            }
            line.quantity += 1;
            NotifyPropertyChanged(o => o.AppointmentProducts);
        }

        /// <summary>
        /// A promotion combo picked: its fixed products (those of no option package) join the order as one combo
        /// batch, each in its combo quantity; the combo's optional products have no editor on the cake order.
        /// </summary>
        public void AddSelectedPromotionComboGroup(PromotionComboGroup group)
        {
            if (group == null) return;
            var comboProducts = ObjectsContainer.GetObject<IPromotionComboRepository>().GetComboProducts(group.uid)?
                .Where(o => o.Product != null && o.PromotionOptionPackage == null).ToList();
            if (comboProducts == null || comboProducts.Count == 0) return;
            var products = AppointmentProducts ?? (AppointmentProducts = new List<AppointmentProduct>());
            long batchUid = UIdGenerator.CreateNew();
            foreach (var comboProduct in comboProducts)
            {
                var quantity = comboProduct.PromotionCombo == null || comboProduct.PromotionCombo.ProductQuantity <= 0 ? 1 : comboProduct.PromotionCombo.ProductQuantity;
                products.Add(new AppointmentProduct(comboProduct.Product.uId, quantity)
                {
                    barcode = comboProduct.Product.barcode,
                    sellPrice = comboProduct.Product.sellPrice,
                    ProductName = comboProduct.Product.name,
                    groupBatchUid = batchUid,
                    promotionComboGroupUid = group.uid,
                });
            }
            NotifyPropertyChanged(o => o.AppointmentProducts);
        }
    }
}
