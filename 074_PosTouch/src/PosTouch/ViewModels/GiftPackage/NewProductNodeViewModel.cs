/*
 * A gift platter product node that carries only a caption, localized once when constructed; the
 * static factory wraps the constructor for a given selector.
 */
using PeltaLin;
using System;

namespace PosTouch.ViewModels.GiftPackage
{
    public class NewProductNodeViewModel : GiftPlatterProductNodeViewModel
    {
        public NewProductNodeViewModel(GiftPlatterSelectorViewModel parentViewModel)
            : base(parentViewModel)
        {
            Caption = LocalizeExtensions.Localize("新增商品");
        }

        public String Caption { get; set; }

        /// <summary>
        /// Returns a new node on every call; nothing is cached or shared between callers.
        /// </summary>
        internal static NewProductNodeViewModel GetCreateProduct(GiftPlatterSelectorViewModel GiftPlatterSelectorViewModel)
        {
            return new NewProductNodeViewModel(GiftPlatterSelectorViewModel);
        }
    }
}
