namespace PosTouch.DAL
{
    /// <summary>
    /// One row of a money statistic grouped by pay method (AppointmentService.GetAppointmentMoneyByCashierId:
    /// the appointment prepayments a cashier took, summed per pay method).
    /// </summary>
    class VStatisticRecharge
    {
        public string Paymethod { get; set; }

        public decimal Money { get; set; }
    }
}
