/*
 * Selector node for pass cards. Instead of a category it carries the product uids that
 * PassProductPromotionService reports.
 */
using System.Collections.Generic;
using System.Windows;

using PeltaLin;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.ApplicationServices;

namespace PosTouch.ViewModels.GiftPackage
{
    public class PassProductNodeViewModel : GiftPlatterNodeViewModel
    {
        public PassProductNodeViewModel(GiftPlatterSelectorViewModel parentViewModel)
            : base("次卡".Localize(), parentViewModel)
        {  }

        public override bool IsCategory
        {
            get { return false; }
        }

        public IEnumerable<long> ProductUids { get; set; }

        public static PassProductNodeViewModel GetPassProductNodeViewModelCategory(GiftPlatterSelectorViewModel parentViewModel)
        {
            // Returns null instead of a node when the service gives null or an empty list, so
            // callers must handle a missing node. Otherwise the same list object becomes
            // ProductUids.
            List<long> passProductUids = PassProductPromotionService.GetProductUids();
            if (passProductUids != null && passProductUids.Count>0)
            {
                return new PassProductNodeViewModel(parentViewModel) { ProductUids = passProductUids };
            }
            else
                return null;
        }
    }
}
