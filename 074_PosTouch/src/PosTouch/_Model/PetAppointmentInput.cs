/*
 * Turns one or more appointment records into a V_Ticket and can load it into a shopping cart. The
 * static factory methods set flags on a PetAppointmentInputContext. ApplyToShoppingcart calls
 * TryBuildVTicket, which builds the ticket header and then appends each appointment's products in
 * order. Each product gets its quantity from GetQuantity, then may get an appointment price and a
 * reservation guider. Failures stop the build and return a localized message through the out
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch._Model
{
    public class PetAppointmentInput
    {
        /// <summary>
        /// Only appointment products whose productType equals this value can take the appointment
        /// price in ApplyConsumptionProductPrice.
        /// </summary>
        private const int ConsumptionProductType = 2;
        private readonly ShoppingcartInstance shoppingcartInstance;
        private readonly IProductRepository productRepository;

        public PetAppointmentInput(ShoppingcartInstance shoppingcartInstance)
        {
            this.shoppingcartInstance = shoppingcartInstance;
            // The repository is resolved once here and used to look up every appointment product
            // by uid.
            this.productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();
        }

        /// <summary>
        /// The global current ticket is checked first, so a non-empty global ticket returns true
        /// even when the cart argument is null.
        /// </summary>
        public static bool HasCurrentShoppingcartItems(ShoppingcartInstance shoppingcartInstance)
        {
            var ticket = GlobalProperty.CURRENTTICKET;
            if (ticket != null && ticket.Items != null && ticket.Items.Count > 0) return true;
            if (shoppingcartInstance == null || shoppingcartInstance.Shoppingcart == null) return false;
            return shoppingcartInstance.Shoppingcart.Items != null && shoppingcartInstance.Shoppingcart.Items.Count > 0;
        }

        /// <summary>
        /// Returns a context with no flags set here, so it keeps whatever defaults
        /// PetAppointmentInputContext has.
        /// </summary>
        public static PetAppointmentInputContext CreatePetAppointment(AppointmentModel appointment, long appointmentTicketUId)
        {
            return new PetAppointmentInputContext(appointment, appointmentTicketUId);
        }

        /// <summary>
        /// Single fosterage uses these settings. Timing quantities are recomputed from elapsed
        /// time, consumption products take the appointment price, other products keep the
        /// appointment quantity, and the reservation guider is attached.
        /// </summary>
        public static PetAppointmentInputContext CreatePetFosterageAppointment(AppointmentModel appointment, long appointmentTicketUId)
        {
            var context = new PetAppointmentInputContext(appointment, appointmentTicketUId);
            context.IsPetFosterage = true;
            context.RecalculateTimingProductQuantity = true;
            context.UseConsumptionProductAppointmentPrice = true;
            context.NormalProductQuantityMode = PetAppointmentNormalProductQuantityMode.AppointmentQuantity;
            context.AddGuiderToItem = true;
            return context;
        }

        /// <summary>
        /// Merged fosterage differs from the single case in two ways: consumption products keep the
        /// cart's own price, and each non-timing product is added with quantity 1.
        /// </summary>
        public static PetAppointmentInputContext CreatePetFosterageMergeAppointment(IEnumerable<AppointmentModel> appointments, long appointmentTicketUId)
        {
            var context = new PetAppointmentInputContext(appointments, appointmentTicketUId);
            context.IsPetFosterage = true;
            context.RecalculateTimingProductQuantity = true;
            context.UseConsumptionProductAppointmentPrice = false;
            context.NormalProductQuantityMode = PetAppointmentNormalProductQuantityMode.Single;
            context.AddGuiderToItem = true;
            return context;
        }

        /// <summary>
        /// The ticket is built before the cart is checked, so a context or product error message
        /// takes precedence over the missing-cart message. A null customer is replaced by a new
        /// Customer.
        /// </summary>
        public bool ApplyToShoppingcart(PetAppointmentInputContext context, Customer customer, out string msg)
        {
            V_Ticket ticket;
            if (!TryBuildVTicket(context, out ticket, out msg)) return false;
            if (shoppingcartInstance == null)
            {
                msg = "购物车实例不能为空！".Localize();
                return false;
            }
            shoppingcartInstance.Init(ticket, customer ?? new Customer());
            return true;
        }

        /// <summary>
        /// Fails on a null context, on no appointments, or on the first product missing from the
        /// repository. In the last case the out ticket still holds the items added so far.
        /// </summary>
        public bool TryBuildVTicket(PetAppointmentInputContext context, out V_Ticket ticket, out string msg)
        {
            ticket = null;
            msg = string.Empty;
            if (context == null)
            {
                msg = "预约转购物车参数不能为空！".Localize();
                return false;
            }

            var appointments = context.GetAppointments();
            if (appointments.Count == 0)
            {
                msg = "预约信息不能为空！".Localize();
                return false;
            }

            var firstAppointment = appointments.First();
            ticket = BuildTicket(context, appointments, firstAppointment);
            foreach (var appointment in appointments)
            {
                if (!AppendAppointmentProducts(ticket, appointment, context, out msg)) return false;
            }

            // This is null when no appointment had any products.
            ticket.SelectedItem = ticket.Items.LastOrDefault();
            return true;
        }

        private V_Ticket BuildTicket(PetAppointmentInputContext context, List<AppointmentModel> appointments, AppointmentModel firstAppointment)
        {
            var ticket = new V_Ticket();
            // Deposits are summed across all appointments, with null counted as zero. For example,
            // 50, null and 30 give 80.
            ticket.Deposit = appointments.Sum(o => o.prepayAount ?? decimal.Zero);
            ticket.AppointmentTicketUId = context.AppointmentTicketUId;
            // Remark, reservation times, pickup details and store name come from the first
            // appointment only.
            ticket.Remark = firstAppointment.remarks;
            ticket.ReservationBeginTime = firstAppointment.beginDateTime;
            ticket.ReservationEndTime = firstAppointment.endDateTime;
            ticket.ReservationDeliveryType = firstAppointment.pickupType;
            // Only a single-appointment ticket keeps the appointment uid. Merged tickets, or a
            // single appointment with a null uid, get 0.
            ticket.AppointmentUid = appointments.Count == 1 ? firstAppointment.uid ?? 0L : 0L;
            ticket.pickerName = firstAppointment.pickerName;
            ticket.pickerTel = firstAppointment.pickerTel;
            ticket.pickupStoreName = QueryPickupStoreName(firstAppointment);
            // Payments from all appointments are concatenated in appointment order. Appointments
            // with null payments are skipped.
            ticket.AppointmentPayments = appointments.Where(o => o.payments != null).SelectMany(o => o.payments).ToList();
            ticket.isPetFoster = context.IsPetFosterage;
            return ticket;
        }

        private bool AppendAppointmentProducts(V_Ticket ticket, AppointmentModel appointment, PetAppointmentInputContext context, out string msg)
        {
            msg = string.Empty;
            // An appointment with no products adds nothing and still counts as success.
            if (appointment.products == null || appointment.products.Count == 0) return true;

            foreach (var appointmentProduct in appointment.products)
            {
                var product = productRepository.GetProductByUId(appointmentProduct.productUid);
                if (product == null)
                {
                    msg = string.Format("预约商品不存在：{0}".Localize(), appointmentProduct.productUid);
                    return false;
                }

                var quantity = GetQuantity(appointment, appointmentProduct, context);
                // BuildShoppingcartItem runs first, so the price and guider steps below overwrite
                // what it set on the item.
                var item = shoppingcartInstance.BuildShoppingcartItem(product, quantity);
                item.Tags = ConvertProductAttributes(appointmentProduct);
                item.CustomerPassProductUid = appointmentProduct.customerPassProductUid;
                item.GroupUId = appointmentProduct.promotionComboGroupUid;
                item.GroupBatchUId = appointmentProduct.groupBatchUid;
                ApplyConsumptionProductPrice(item, product, appointmentProduct, context);
                ApplyGuider(item, appointment, context);
                // Sort is the item's index in the ticket across all appointments, so items are
                // numbered 0, 1, 2 and so on in insertion order.
                item.Sort = ticket.Items.Count;
                ticket.Items.Add(item);
            }

            return true;
        }

        private decimal GetQuantity(AppointmentModel appointment, AppointmentProduct appointmentProduct, PetAppointmentInputContext context)
        {
            // A timing product with recalculation on ignores NormalProductQuantityMode. With
            // recalculation off, it falls through to the normal rules below.
            var timingProduct = ProductSettingManager.GetTimingProduct(appointmentProduct.productUid);
            if (context.RecalculateTimingProductQuantity && timingProduct != null)
            {
                var settlementTime = context.SettlementTime ?? DateTime.Now;
                // The minutes are the absolute gap between settlement time (or now) and the
                // appointment start, so a settlement before the start also counts. For example, a
                // start at 10:00 and a settlement at 12:30 gives 150 minutes.
                var minutes = Convert.ToInt32(Math.Abs((settlementTime - Convert.ToDateTime(appointment.beginDateTime)).TotalMinutes));
                return timingProduct.getCopies(minutes);
            }

            if (context.NormalProductQuantityMode == PetAppointmentNormalProductQuantityMode.Single) return 1m;
            return appointmentProduct.quantity;
        }

        private void ApplyConsumptionProductPrice(V_TicketItem item, Product product, AppointmentProduct appointmentProduct, PetAppointmentInputContext context)
        {
            // A null appointAmount falls back to the product's sellPrice. Both Price and
            // PromotionalPrice are set so the item starts with no discount between them.
            if (!context.UseConsumptionProductAppointmentPrice || appointmentProduct.productType != ConsumptionProductType) return;
            var appointmentPrice = appointmentProduct.appointAmount ?? product.sellPrice;
            item.Price = appointmentPrice;
            item.PromotionalPrice = appointmentPrice;
        }

        private void ApplyGuider(V_TicketItem item, AppointmentModel appointment, PetAppointmentInputContext context)
        {
            // The guider is added only when the flag is on, the reserved-by uid is positive, and
            // the lookup returns a guider with a positive UId.
            if (!context.AddGuiderToItem || item == null || !appointment.beReservedorUid.HasValue || appointment.beReservedorUid.Value <= 0) return;
            var guider = GuiderManager.GetGuiderByUId(appointment.beReservedorUid.Value);
            if (guider == null || guider.UId <= 0) return;

            // Any guider list already on the item is replaced by a single RESERVATION entry.
            item.GuiderList = new List<SaleGuider>();
            item.GuiderList.Add(new SaleGuider
            {
                GuiderJobNumber = guider.JobNumber,
                GuiderName = guider.Name,
                GuiderType = SaleGuiderType.RESERVATION,
                GuiderUid = guider.UId
            });
        }

        private static List<ProductAttribute> ConvertProductAttributes(AppointmentProduct appointmentProduct)
        {
            // Missing or empty attributes give null Tags, not an empty list.
            if (appointmentProduct.attributes == null || appointmentProduct.attributes.Count == 0) return null;
            return appointmentProduct.attributes.Select(o => new ProductAttribute()
            {
                attributeGroup = o.attributeGroup,
                attributeName = o.attributeName,
                attributeValue = o.attributeValue,
                discountPrice = o.discountPrice,
                enjoyDiscount = o.enjoyDiscount,
                packageUid = o.packageUid,
                uid = o.productAttributeUid
            }).ToList();
        }

        private static string QueryPickupStoreName(AppointmentModel appointment)
        {
            // The store name is matched by UserId against pickupStoreId among the brother users. A
            // missing id, service, user list or match gives an empty string.
            if (appointment == null || !appointment.pickupStoreId.HasValue) return string.Empty;
            var brotherUserServices = ObjectsContainer.GetObject<IBrotherUserServices>();
            if (brotherUserServices == null) return string.Empty;
            var brotherUsers = brotherUserServices.QueryAllBrotherUsers();
            if (brotherUsers == null) return string.Empty;
            var store = brotherUsers.FirstOrDefault(o => o.UserId == appointment.pickupStoreId);
            return store == null ? string.Empty : store.Company;
        }
    }
}
