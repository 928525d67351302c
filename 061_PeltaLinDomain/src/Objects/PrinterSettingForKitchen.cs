/*
 * Serializable setting linking a kitchen printer uid to its work periods; Cate parses a list of
 * these from JSON.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
	[System.Serializable]
	public class PrinterSettingForKitchen
	{
		public long PrinterUid { get; set; }

		public List<PrinterSettingTimeForKitchen> WorkPeriods { get; set; }
	}
}
