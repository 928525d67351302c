/*
 * Represents one row in the list of temporary appointment drafts. Select finds the matching
 * AppointmentModel in the parent's TempAppointmentList by AppointmentUid and builds a detail view
 * model from it, with products loaded from the appointment repository. It then resolves the member
 * and opens the detail window through the parent's AppointmentViewModel. Delete asks for
 * confirmation, deletes through the repository, and reloads the parent list only when the deletion
 * succeeds.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Linq;
using System.Windows.Forms;

namespace PosTouch.ViewModels.Appointment.AppointmentForBaking
{
    /// <summary>
    /// 临时预约单
    /// </summary>
    public class AppointmentTempItemViewModel : Bindable
    {
        private string customerName;

        private string customerTel;
        private DateTime? createdDatetime;

        /// <summary>
        /// The parent list view model, which supplies the draft list, the AppointmentViewModel used
        /// to open windows, and LoadData after a delete.
        /// </summary>
        public AppointmentTempItemViewModel(AppointmentTempViewModel model)
        {
            AppointmentTempViewModel = model;
        }

        /// <summary>
        /// 整体数据
        /// </summary>
        public AppointmentTempViewModel AppointmentTempViewModel { get; set; }

        /// <summary>
        /// 预约单Uid
        /// </summary>
        public long AppointmentUid { get; set; }

        /// <summary>
        /// 会员Uid
        /// </summary>
        public long CustomerUid { get; set; }

        /// <summary>
        /// 会员名称
        /// </summary>
        public string CustomerName
        {
            get { return customerName; }
            set
            {
                customerName = value;
                RaiseNotifyPropertyChanged("CustomerName");
            }
        }

        /// <summary>
        /// 会员手机号
        /// </summary>
        public string CustomerTel
        {
            get { return customerTel; }
            set
            {
                customerTel = value;
                RaiseNotifyPropertyChanged("CustomerTel");
            }
        }

        /// <summary>
        /// 预定单创建日期
        /// </summary>
        public DateTime? CreatedDatetime
        {
            get { return createdDatetime; }
            set
            {
                createdDatetime = value;
                RaiseNotifyPropertyChanged("CreatedDatetime");
            }
        }

        /// <summary>
        /// 点击列表中整行时选中
        /// </summary>
        public void Select()
        {

            if (AppointmentTempViewModel == null || AppointmentTempViewModel.AppointmentViewModel == null)
            {
                return;
            }

            // Returns null when no draft in the list has this uid. BuildAppointmentDetailViewModel
            // then returns null and Select stops without opening anything.
            var model = GetTempAppointmentModel();
            var appointmentDetailViewModel = BuildAppointmentDetailViewModel(AppointmentTempViewModel.AppointmentViewModel, model);
            if (appointmentDetailViewModel == null)
            {
                return;
            }

            // Overwrites the creation and begin times copied from the draft with the current time,
            // and sets the order store to the logged-in account's UserId.
            appointmentDetailViewModel.CreatedDatetime = DateTime.Now;
            appointmentDetailViewModel.BeginTime = DateTime.Now;
            appointmentDetailViewModel.OrderStore = AppConvert.ToInt(PeltaLin.Domain.Objects.SecurityContext.Account.UserId);
            appointmentDetailViewModel.IsTempAppointment = true;
            appointmentDetailViewModel.IsEditorEanbale = true;


            // The member is resolved after the detail model is built. A member uid that cannot be
            // loaded shows a message and opens nothing.
            if (!TryGetCustomer(out var customer))
            {
                return;
            }

            // The built model is not shown directly; it becomes the source for a new
            // AppointmentDetailViewModel that also receives the customer.
            OpenTempAppointmentDetail(appointmentDetailViewModel, customer);
        }

        /// <summary>
        /// 删除预约单
        /// </summary>
        public void Delete()
        {
            // 提示
            var result = AppMessageBox.Show("是否永久删除该预订单草稿！".Localize(), "确定".Localize(), "取消".Localize());
            if (result == DialogResult.OK)
            {
                var appointmentRepository = ObjectsContainer.GetObject<IAppointmentRepository>(false);
                // The message reports success or failure either way, but the list is reloaded only
                // on success.
                var res = appointmentRepository.DeleteAppointment(AppointmentUid);
                AppMessageBox.Show((res ? "删除成功！" : "删除失败").Localize());

                if (res)
                {
                    AppointmentTempViewModel.LoadData();
                }
            }
        }


        private AppointmentModel GetTempAppointmentModel()
        {
            // Matches on uid, so a draft whose uid is null never matches.
            return AppointmentTempViewModel.TempAppointmentList == null
                ? null
                : AppointmentTempViewModel.TempAppointmentList.FirstOrDefault(t => t.uid == AppointmentUid);
        }

        /// <summary>
        /// A CustomerUid of 0 or less means the draft has no member. In that case an empty Customer
        /// is returned with success, so the draft still opens.
        /// </summary>
        private bool TryGetCustomer(out Customer customer)
        {
            customer = new Customer();
            if (CustomerUid <= 0)
            {
                return true;
            }

            CustomerManagerEx.QueryCustomerByUid(PeltaLin.Domain.Objects.SecurityContext.Account, CustomerUid, out var loadedCustomer);
            if (loadedCustomer == null)
            {
                AppMessageBox.Show("会员信息不存在，请确认".Localize());
                return false;
            }

            customer = loadedCustomer;
            return true;
        }

        private void OpenTempAppointmentDetail(AppointmentDetailViewModel appointmentDetailViewModel, Customer customer)
        {
            // The window model is built from the prepared detail model and the customer. It sets
            // the temporary and editable flags again, shows the add button, and enables quantity
            // editing on its product model.
            var model = new AppointmentDetailViewModel(
                AppointmentTempViewModel.AppointmentViewModel,
                AppointmentTempViewModel.AppointmentViewModel.UserPrinterList,
                appointmentDetailViewModel,
                customer)
            {
                IsTempAppointment = true,
                IsEditorEanbale = true,
                IsShowAddButtom = true,
                AppointmentProductModel = { IsEanbaleQuantity = true }
            };
            AppointmentTempViewModel.AppointmentViewModel.ShowAppointmentDetailWindow(model);
        }

        /// <summary>
        /// Copies the draft's fields into a new detail view model, with nullable values defaulting
        /// to 0: for example, a null prepayAount gives a Deposit of 0, and a null uid gives 0. An
        /// appointmentType of 3 sets OrderType to true. ShipStatus is taken from status, the same
        /// value as Status, with 0 for null.
        /// </summary>
        private AppointmentDetailViewModel BuildAppointmentDetailViewModel(AppointmentViewModel appointmentViewModel, AppointmentModel model)
        {
            if (model == null)
            {
                return null;
            }
            var appointmentDetailViewModel = new AppointmentDetailViewModel(appointmentViewModel, appointmentViewModel.UserPrinterList, null, null, false)
            {
                Status = model.status,
                AppointmentUid = model.uid ?? 0,

                AppointmentUserId = model.userId,
                OrderType = model.appointmentType == 3,
                AppointmentTypeValue = model.appointmentType,
                AppointmentNo = model.appointmentNo,
                SysAppointmentNo = model.sysAppointmentNo, // 系统生成的预约单号
                AppointmentName = model.customerName,
                AppointmentTel = model.customerTel,
                CustomerUid = model.customerUid,
                DeliveryAddress = model.customerAddress,
                AppointmentRemark = model.remarks,
                ProductionDepartment = model.produceStoreId,
                TakeStore = model.pickupStoreId,
                ProduceStatus = model.produceStatus ?? 0,
                ShipStatus = model.status ?? 0,
                SelectGuiderUid = model.beReservedorUid,
                Deposit = model.prepayAount ?? 0,
                WaitAmount = model.restAmount,
                AppointDiscount = model.appointDiscount,
                AppointAmount = model.appointAmount,
                LocalOrderNo = model.localOrderNo,
                PayMethodList = model.payments,
                DiscountDetails = model.discountDetails,
                PromotionCouponCodeUseByAppointmentLogs = model.promotionCouponCodeUseByAppointmentLogs,
            };

            LoggerFactory.GetLogger().DebugAsync($"【预定单】临时预定金选择进入 BuildAppointmentDetailViewModel 设置预定金：{appointmentDetailViewModel.Deposit}");

            // Dates replace the defaults only when the draft has them.
            if (model.createdDatetime.HasValue) appointmentDetailViewModel.CreatedDatetime = model.createdDatetime.Value;
            if (model.beginDateTime.HasValue) appointmentDetailViewModel.BeginTime = model.beginDateTime.Value;
            if (model.endDateTime.HasValue) appointmentDetailViewModel.EndTime = model.endDateTime.Value;

            // A pickupType of 2 sets OrderTakeType to true and 1 sets it to false; any other value
            // leaves the default untouched.
            if (model.pickupType == 2) appointmentDetailViewModel.OrderTakeType = true;
            else if (model.pickupType == 1) appointmentDetailViewModel.OrderTakeType = false;

            // Products are fetched by the draft uid, using 0 when it is null. A null result leaves
            // AppointmentProducts null rather than an empty list.
            var appointmentProducts = ObjectsContainer.GetObject<IAppointmentRepository>(false).GetAppointmentProduct(model.uid ?? 0)?.ToList();
            appointmentDetailViewModel.AppointmentProducts = appointmentProducts;

            return appointmentDetailViewModel;
        }
    }
}
