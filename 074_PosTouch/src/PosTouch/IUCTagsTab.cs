/*
 * Contract for a tags tab that receives the form's input controls, the tag and required-tag
 * dictionaries, the attribute packages and an attribute price by reference, and can build and fill
 * its tags.
 */
using PosBar;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PosTouch
{
    public interface IUCTagsTab
    {
        void Init(WatermakTextBox txtAddRemark, Label lblAmount, TextBox txtQty, TextBox txtPromotionalPrice
            , Dictionary<long, ProductAttribute> _tempTags
            , Dictionary<long, bool> _requiredTagCtrys, List<ProductAttributePackage> _pAttrPackages, ref decimal attrPrice, InvokeHelper _ih);
        void InitTags();
        void FillTags();
    }
}
