/*
 * Serializable work period whose start and end times are kept as strings.
 */
namespace PeltaLin.Domain.Objects
{
	[System.Serializable]
	public class PrinterSettingTimeForKitchen
	{
		public string StartTime { get; set; }

		public string EndTime { get; set; }
	}
}
