/*
 * Bindable pairing of a distribution display name with an order status type.
 */
using PeltaLin.Core;

namespace PosTouch.ViewModels.Appointment.AppointmentForBaking
{
	public class AppointmentDistribution : Bindable
	{
		public string DistributionName { get; set; }
		public int OrderStatusType { get; set; }
	}
}
