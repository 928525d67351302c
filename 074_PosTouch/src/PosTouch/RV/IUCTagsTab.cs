/*
 * Contract for a tags tab: Init hands it the remark, amount, quantity and promotional-price
 * controls, the tag and package collections, a by-ref attribute price and an invoke helper;
 * InitTags and FillTags then act on that state.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using System.Windows.Forms;

namespace PosTouch.RV
{
    public interface IUCTagsTab
    {
        void Init(PosBar.WatermakTextBox txtAddRemark, Label lblAmount, TextBox txtQty, TextBox txtPromotionalPrice, Dictionary<long, ProductAttribute> _tempTags, Dictionary<long, bool> _requiredTagCtrys, List<ProductAttributePackage> _pAttrPackages, ref decimal attrPrice, InvokeHelper _ih);

        void InitTags();
        void FillTags();
    }
}
