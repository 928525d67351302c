/*
 * Plain data holder for a tag's name, price and detail text, with no change notification.
 */
using PeltaLin.Core;

namespace PeltaLin.WebOrderModule.WriteOff.ViewModels
{
	public class ProductTagViewModel
	{
		public string Name
		{
			get;
			set;
		}

		public decimal Price
		{
			get;
			set;
		}

		public string Detail
		{
			get;
			set;
		}
	}
}
