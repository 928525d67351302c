/*
 * Keeps the quantities chosen within one package group under a limit. Each
 * PackageProductItemViewModel calls RefreshProductQuantity after changing its own quantity. The
 * group then records which items hold a positive quantity, in the order they were first chosen.
 * When the total passes the limit, it lowers another chosen item to cover the excess.
 */
using PosTouch.ViewModels.TicketViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace PosTouch.ViewModels.PackageProduct
{
    public class PackageGroupViewModel : BaseWinFormViewModel<PackageGroupViewModel>
    {
        /// <summary>
        /// Items currently holding a positive quantity, oldest choice first; this order decides
        /// which item gives up quantity when the limit is passed.
        /// </summary>
        private List<PackageProductItemViewModel> lstSelectedProduct = new List<PackageProductItemViewModel>();
        private ObservableCollection<PackageProductItemViewModel> packageProductItemViewModels;

        public PackageGroupViewModel(PackageProductPageViewModel packageProductPageViewModel)
        {
            PageViewModel = packageProductPageViewModel;
        }

        public PackageProductPageViewModel PageViewModel { get; set; }

        public bool IsProductOption { get; set; }
        public int OptionQuantity { get; set; }
        public string PackageGroupName { get; set; }
        public string PackageGroupInfo { get; set; }

        public ObservableCollection<PackageProductItemViewModel> PackageProductItemViewModels
        {
            get { return packageProductItemViewModels; }
            set
            {
                packageProductItemViewModels = value;
                NotifyPropertyChanged(T => T.PackageProductItemViewModels);
            }
        }

        /// <summary>
        /// The caller has already set p's new quantity, so the add or remove here reflects the
        /// value after the change.
        /// </summary>
        public void RefreshProductQuantity(PackageProductItemViewModel p)
        {
            if (lstSelectedProduct == null) lstSelectedProduct = new List<PackageProductItemViewModel>();
            if (lstSelectedProduct.Contains(p))
            {
                if (p.Quantity == 0)
                {
                    lstSelectedProduct.Remove(p);
                }
            }
            else if (p.Quantity > 0)
                lstSelectedProduct.Add(p);

            if (p != null && p.BelongProduct != null)
            {
                // The limit is read from p's product optionQuantity, not from OptionQuantity; a
                // null value gives 0, so any positive total counts as excess.
                var maxCount = p.BelongProduct?.optionQuantity ?? 0;

                if (lstSelectedProduct.Count > 0)
                {
                    var NowCount = lstSelectedProduct.Sum(T => T.Quantity);
                    if (NowCount > maxCount)
                    {
                        PackageProductItemViewModel OtherProduct = null;
                        // Excess comes from the earliest chosen item, skipping it if it belongs to
                        // p's product and another item exists; with p alone, p itself is trimmed.
                        // Example: limit 2, list [A 1, B 1], B raised to 2: total 3, excess 1, A
                        // drops to 0, B keeps 2.
                        if (lstSelectedProduct[0].BelongProduct.uId == p.BelongProduct.uId && lstSelectedProduct.Count > 1)
                        {
                            OtherProduct = lstSelectedProduct[1];
                        }
                        else
                        {
                            OtherProduct = lstSelectedProduct[0];
                        }

                        if (OtherProduct.Quantity >= NowCount - maxCount)
                        {
                            OtherProduct.Quantity -= NowCount - maxCount;
                        }
                        else
                        {
                            // If the chosen item holds less than the excess, the whole excess is
                            // taken from the first listed item of p's product instead.
                            var otr = lstSelectedProduct.FirstOrDefault(T => T.BelongProduct.uId == p.BelongProduct.uId);
                            otr.Quantity -= NowCount - maxCount;
                        }
                    }
                }
            }

            // Drops items the reduction above brought to zero, so the list keeps only positive
            // quantities.
            lstSelectedProduct.RemoveAll(T => T.Quantity == 0);
        }
    }
}
