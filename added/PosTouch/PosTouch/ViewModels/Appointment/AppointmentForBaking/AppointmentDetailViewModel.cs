using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Appointment.AppointmentForBaking
{
    /// <summary>
    /// One cake order of the bakery edition: a row of the order list (AppointmentListWindow) and the
    /// order opened in its detail window (AppointmentDetailWindow), new, opened from a row, or reused from
    /// a row. Held in no part; written from its callers (AppointmentListWindow, AppointmentDetailWindow,
    /// AppointmentTempItemViewModel).
    /// </summary>
    public partial class AppointmentDetailViewModel : BaseWinFormViewModel<AppointmentDetailViewModel>
    {
        private bool isShowAppointmentProductSelector;

        /// <summary>
        /// An order of the list. <paramref name="source"/> is the row it is opened from (null for a new
        /// order) and <paramref name="customer"/> its member; a reused order (<paramref name="isReuse"/>)
        /// takes the row's customer and order data but is saved as a new order.
        /// </summary>
        public AppointmentDetailViewModel(AppointmentViewModel appointmentViewModel, IList<UserPrinter> userPrinterList,
            AppointmentDetailViewModel source, Customer customer, bool isReuse = false)
        {
            AppointmentViewModel = appointmentViewModel;
            UserPrinterList = userPrinterList;
            Customer = customer;
            IsReuse = isReuse;
            CreatedDatetime = DateTime.Now;
            BeginTime = DateTime.Now;
            if (source != null)
            {
                CopyFrom(source);
                if (isReuse)
                {
                    // The reused order is a new one: it keeps the customer and the order's data only.
                    AppointmentUid = 0;
                    AppointmentNo = null;
                    SysAppointmentNo = null;
                    Status = null;
                    logisticsOrderStatus = null;
                    CreatedDatetime = DateTime.Now;
                }
            }

            if (customer != null && customer.UId > 0)
            {
                CustomerUid = customer.UId;
            }
        }

        /// <summary>The row of an order read from the appointment service.</summary>
        internal static AppointmentDetailViewModel FromModel(AppointmentViewModel appointmentViewModel, AppointmentModel model)
        {
            var item = new AppointmentDetailViewModel(appointmentViewModel, appointmentViewModel?.UserPrinterList, null, null)
            {
                Status = model.status,
                AppointmentUid = model.uid ?? 0,
                AppointmentUserId = model.userId,
                AppointmentNo = model.appointmentNo,
                SysAppointmentNo = model.sysAppointmentNo,
                AppointmentName = model.customerName,
                AppointmentTel = model.customerTel,
                CustomerUid = model.customerUid,
                ProductionDepartment = model.produceStoreId,
                TakeStore = model.pickupStoreId,
                logisticsOrderStatus = model.logisticsOrderStatus,
                Deposit = model.prepayAount ?? 0,
                WaitAmount = model.restAmount,
            };
            if (model.createdDatetime.HasValue) item.CreatedDatetime = model.createdDatetime.Value;
            if (model.beginDateTime.HasValue) item.BeginTime = model.beginDateTime.Value;
            if (model.endDateTime.HasValue) item.EndTime = model.endDateTime.Value;
            return item;
        }

        private void CopyFrom(AppointmentDetailViewModel source)
        {
            Status = source.Status;
            AppointmentUid = source.AppointmentUid;
            AppointmentUserId = source.AppointmentUserId;
            AppointmentNo = source.AppointmentNo;
            SysAppointmentNo = source.SysAppointmentNo;
            AppointmentName = source.AppointmentName;
            AppointmentTel = source.AppointmentTel;
            CustomerUid = source.CustomerUid;
            ProductionDepartment = source.ProductionDepartment;
            TakeStore = source.TakeStore;
            logisticsOrderStatus = source.logisticsOrderStatus;
            Deposit = source.Deposit;
            WaitAmount = source.WaitAmount;
            CreatedDatetime = source.CreatedDatetime;
            BeginTime = source.BeginTime;
            EndTime = source.EndTime;
        }

        /// <summary>Raised when the order is done with and its window should close.</summary>
        public event Action RequestCloseWindow;

        public AppointmentViewModel AppointmentViewModel { get; private set; }

        public IList<UserPrinter> UserPrinterList { get; private set; }

        public Customer Customer { get; private set; }

        public bool IsReuse { get; private set; }

        public int? Status { get; set; }

        public long AppointmentUid { get; set; }

        /// <summary>Store (cloud user id) the order was taken in.</summary>
        public int AppointmentUserId { get; set; }

        public string AppointmentNo { get; set; }

        public string SysAppointmentNo { get; set; }

        public string AppointmentName { get; set; }

        public string AppointmentTel { get; set; }

        public long? CustomerUid { get; set; }

        /// <summary>Store that bakes the order.</summary>
        public int? ProductionDepartment { get; set; }

        /// <summary>Store the order is picked up in.</summary>
        public int? TakeStore { get; set; }

        /// <summary>Delivery state of the order; null while it has no delivery.</summary>
        public int? logisticsOrderStatus { get; set; }

        public decimal Deposit { get; set; }

        public decimal WaitAmount { get; set; }

        public DateTime CreatedDatetime { get; set; }

        public DateTime BeginTime { get; set; }

        public DateTime EndTime { get; set; }

        /// <summary>Pickup by delivery (true) or in store (false).</summary>
        public bool OrderTakeType { get; set; }

        public bool OrderType { get; set; }

        public long? AppointmentTypeValue { get; set; }

        public string DeliveryAddress { get; set; }

        public string AppointmentRemark { get; set; }

        public int ProduceStatus { get; set; }

        public int ShipStatus { get; set; }

        /// <summary>Shop guide who took the order.</summary>
        public long? SelectGuiderUid { get; set; }

        public decimal? AppointDiscount { get; set; }

        public decimal? AppointAmount { get; set; }

        public string LocalOrderNo { get; set; }

        public List<AppointmentPayment> PayMethodList { get; set; }

        public string DiscountDetails { get; set; }

        public List<PeltaLin.Domain.Objects.PromotionCouponCodeUseByAppointmentLog> PromotionCouponCodeUseByAppointmentLogs { get; set; }

        /// <summary>Store the order is taken in.</summary>
        public int OrderStore { get; set; }

        /// <summary>The order is a draft kept on the till.</summary>
        public bool IsTempAppointment { get; set; }

        public bool IsEditorEanbale { get; set; }

        public bool IsShowAddButtom { get; set; }

        /// <summary>The products of the order as stored on the till.</summary>
        public List<AppointmentProduct> AppointmentProducts { get; set; }

        /// <summary>The products of the order as the detail edits them.</summary>
        public AppointmentProductItemsViewModel AppointmentProductModel { get; private set; } = new AppointmentProductItemsViewModel();

        /// <summary>Whether the product selector is shown beside the order.</summary>
        public bool IsShowAppointmentProductSelector
        {
            get { return isShowAppointmentProductSelector; }
            set
            {
                isShowAppointmentProductSelector = value;
                NotifyPropertyChanged(o => o.IsShowAppointmentProductSelector);
            }
        }

        public void HideAppointmentProductSelector()
        {
            IsShowAppointmentProductSelector = false;
        }

        /// <summary>The order as the appointment service and the till's appointment table take it.</summary>
        internal AppointmentModel ToAppointmentModel()
        {
            return new AppointmentModel
            {
                uid = AppointmentUid > 0 ? (long?)AppointmentUid : null,
                userId = AppointmentUserId,
                status = Status,
                appointmentNo = AppointmentNo,
                sysAppointmentNo = SysAppointmentNo,
                customerName = AppointmentName,
                customerTel = AppointmentTel,
                customerUid = CustomerUid,
                customerAddress = DeliveryAddress,
                remarks = AppointmentRemark,
                produceStoreId = ProductionDepartment,
                pickupStoreId = TakeStore,
                pickupType = OrderTakeType ? 2 : 1,
                appointmentType = AppointmentTypeValue,
                produceStatus = ProduceStatus,
                beReservedorUid = SelectGuiderUid,
                prepayAount = Deposit,
                restAmount = WaitAmount,
                appointDiscount = AppointDiscount,
                appointAmount = AppointAmount,
                localOrderNo = LocalOrderNo,
                payments = PayMethodList,
                discountDetails = DiscountDetails,
                promotionCouponCodeUseByAppointmentLogs = PromotionCouponCodeUseByAppointmentLogs,
                createdDatetime = CreatedDatetime,
                beginDateTime = BeginTime,
                endDateTime = EndTime == default(DateTime) ? (DateTime?)null : EndTime,
                products = AppointmentProducts ?? new List<AppointmentProduct>(),
            };
        }

        /// <summary>
        /// Books a new order (or a draft taken up again) with the appointment service; on success the
        /// draft is dropped from the till, the list is read anew and the window closes.
        /// </summary>
        public void Confim()
        {
            var model = ToAppointmentModel();
            if (IsTempAppointment)
            {
                // The draft's uid is the till's own: the booked order gets its uid from the service.
                model.uid = null;
            }

            string msg;
            if (!ObjectsContainer.GetObject<IAppointmentServices>().AddAppointment(model, out msg))
            {
                AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "预订单保存失败".Localize() : msg);
                return;
            }

            if (IsTempAppointment && AppointmentUid > 0)
            {
                ObjectsContainer.GetObject<IAppointmentRepository>(false).DeleteAppointment(AppointmentUid);
            }

            AppointmentViewModel?.Search();
            RequestCloseWindow?.Invoke();
        }

        /// <summary>Marks the booked order completed on the till; on success the list is read anew and the window closes.</summary>
        public void Complete()
        {
            if (!ObjectsContainer.GetObject<IAppointmentRepository>(false).UpdateAppointmentComplete(ToAppointmentModel()))
            {
                AppMessageBox.Show("预订单完成失败".Localize());
                return;
            }

            AppointmentViewModel?.Search();
            RequestCloseWindow?.Invoke();
        }

        /// <summary>Keeps the order as a draft on the till (the drafts list reads it back).</summary>
        public void SaveTemp()
        {
            var model = ToAppointmentModel();
            model.isTemp = true;
            if (model.uid == null)
            {
                model.uid = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew();
            }

            string msg;
            if (!ObjectsContainer.GetObject<IAppointmentRepository>(false).SaveAppointment(model, out msg))
            {
                AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "暂存失败".Localize() : msg);
                return;
            }

            AppointmentUid = model.uid.Value;
            IsTempAppointment = true;
            AppMessageBox.Show("暂存成功".Localize());
        }

        /// <summary>Empties what was entered for the order.</summary>
        public void Clear()
        {
            AppointmentName = null;
            AppointmentTel = null;
            DeliveryAddress = null;
            AppointmentRemark = null;
            Deposit = 0;
            WaitAmount = 0;
            AppointmentProducts = null;
        }
    }
}
