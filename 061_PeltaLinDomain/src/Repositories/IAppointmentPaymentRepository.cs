/*
 * Stores payments tied to appointments. Payments can be added singly or as a list, listed by
 * appointment uid, and have their order state updated with cashier and time. They can also be
 * built from a ticket or from an appointment uid.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IAppointmentPaymentRepository
    {
        bool AddAppointmentPaymentRepository(AppointmentPayment model);

        bool AddAppointmentPayments(List<AppointmentPayment> appointmentPayments);

        List<AppointmentPayment> GetAppointmentPaymentByAppointmentUid(long appointmentUid);

        bool UpdateAppointmentPaymentOrderState(long appointmentUid, long cashierUId, int orderState, DateTime dt);

        bool AddAppointmentPayments(TicketAddRequestModel.Ticket ticket);

        bool AddAppointmentPaymentsByAppointmentUid(long appointmentUid);
    }
}
