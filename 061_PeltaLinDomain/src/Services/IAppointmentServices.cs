/*
 * Declares the appointment contract: queries by time range, by model, by page or by uid, plus
 * adding, editing, opening and clearing tables, deleting, listing cancelled appointments,
 * cross-store pickup, coupon use and product stock checks. It is a partial interface, so its
 * members may be declared in more than one place.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.WinClient.Product;

namespace PeltaLin.Domain.Services
{
    public partial interface IAppointmentServices : IBaseServices
    {
        bool UseCouponByAppointment(string code, long customerUid, long appointmentUid);
        AppointmentModel QueryAppointmentDetail(long appointmentUid);
        bool AcrossStorePickup(AcrossStorePickupInfo data, out string msg);
        IEnumerable<CancelAppointmentModel> QueryCancelAppointment(out string msg);
        bool AddAppointment(AppointmentModel data, out string msg);
        List<AppointmentModel> QueryAppointment(DateTime beginDateTime, DateTime endDateTime, string searchKey, out string msg);
        List<AppointmentModel> QueryAppointmentV2(AppointmentModel appointmentModel, out string msg);
        bool EditAppomient(AppointmentModel appointment, bool isNew, out string msg);
        bool OpenTable(long appointmentUid, out string msg);
        bool ClearTable(long appointmentUid, out string msg);
        /// <summary>
        /// The V2 form takes a request model, while the older DeleteAppomient below takes only a
        /// uid.
        /// </summary>
        bool DeleteAppomientV2(DelAppointmentV2RequestModel requestModel, out string msg);

        bool DeleteAppomient(long uid, out string msg);
        /// <summary>
        /// Returns one page of results and the overall count through totalSize.
        /// </summary>
        List<AppointmentModel> QueryAppointmentByPage(QueryAppointmentRequestModel queryAppointmentRequestModel, out int totalSize, out string msg);
        /// <summary>
        /// Returns a bool plus an out list of ProductUidWithStock entries for the given product
        /// uids.
        /// </summary>
        bool QueryAppointmentProductStock(List<long> productUids, out List<ProductUidWithStock> outOfStockUids);
    }
}
