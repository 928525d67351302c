using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Appointment.AppointmentForBaking
{
    /// <summary>
    /// The actions of a booked order's detail (074 AppointmentDetailActionBottomPanel): delete,
    /// edit and back to read-only, and the order/kitchen slips and delivery dispatch.
    /// </summary>
    public partial class AppointmentDetailViewModel
    {
        /// <summary>The booked order is being edited.</summary>
        public bool IsEditor { get; set; }

        /// <summary>Opens the booked order for editing.</summary>
        public void Editor()
        {
            IsEditor = true;
            IsEditorEanbale = true;
        }

        /// <summary>
        /// The order as the appointment service now has it (edits not saved are dropped), read-only;
        /// null when it cannot be read.
        /// </summary>
        public AppointmentDetailViewModel BuildReadonlyDetailViewModel()
        {
            if (AppointmentUid <= 0) return null;
            var model = ObjectsContainer.GetObject<IAppointmentServices>().QueryAppointmentDetail(AppointmentUid);
            if (model == null) return null;
            var detail = FromModel(AppointmentViewModel, model);
            detail.IsEditor = false;
            detail.IsEditorEanbale = false;
            return detail;
        }

        /// <summary>Deletes the booked order with the appointment service, after the cashier confirms; the list is read anew and the window closes.</summary>
        public void Delete()
        {
            if (AppMessageBox.Show("确定删除该预订单？".Localize(), "提示".Localize(), MessageBoxButtons.OKCancel) != DialogResult.OK)
            {
                return;
            }
            string msg;
            if (!ObjectsContainer.GetObject<IAppointmentServices>().DeleteAppomient(AppointmentUid, out msg))
            {
                AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "预订单删除失败".Localize() : msg);
                return;
            }
            AppointmentViewModel?.Search();
            RequestCloseWindow?.Invoke();
        }

        /// <summary>The order slip of a cake order: no part holds its print template, so the cashier is told it cannot be printed.</summary>
        public void PrintTickte()
        {
            AppMessageBox.Show("预订单小票打印不可用".Localize());
        }

        /// <summary>The kitchen slip of a cake order: no part holds its print template, so the cashier is told it cannot be printed.</summary>
        public void Print()
        {
            AppMessageBox.Show("预订单厨打不可用".Localize());
        }

        /// <summary>Dispatching the order to delivery: no part names the server call, so the cashier is told it is not available.</summary>
        public void DispatchAppointment()
        {
            AppMessageBox.Show("预订单派送不可用".Localize());
        }
    }
}
