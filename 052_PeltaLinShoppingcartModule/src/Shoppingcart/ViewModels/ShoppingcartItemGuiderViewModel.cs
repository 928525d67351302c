/*
 * Copies a SaleGuider's name and job number into bindable properties when constructed; setting
 * either property raises a change notification and leaves the SaleGuider as it was.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels {
	
	public class ShoppingcartItemGuiderViewModel : Bindable {
		
		private string guiderName;
		
		private string jobNumber;
		
		public ShoppingcartItemGuiderViewModel(global::PeltaLin.Domain.Objects.SaleGuider guider) {
			guiderName = guider.GuiderName;
			jobNumber = guider.GuiderJobNumber;
		}
		
		public string GuiderName {
			get {
				return this.guiderName;
			}
			set {
				this.RaiseNotifyPropertyChanged(ref guiderName, value, nameof(GuiderName));
			}
		}
		
		public string JobNumber {
			get {
				return this.jobNumber;
			}
			set {
				this.RaiseNotifyPropertyChanged(ref jobNumber, value, nameof(JobNumber));
			}
		}
	}
}
