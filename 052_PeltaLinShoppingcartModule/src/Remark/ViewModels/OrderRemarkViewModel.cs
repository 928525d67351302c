/*
 * Drives the whole-order remark dialog, offering the quick phrases of content type 2 as common
 * remarks. Confirm and cancel both succeed with an empty message, so nothing is validated here.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;
using PeltaLin.Infrastructure;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.ShoppingcartModule.Remark.ViewModels
{
    class OrderRemarkViewModel : RemarkViewModel
    {
        public OrderRemarkViewModel(string remark)
            :base(remark,  true)
        {
            this.Title = "整单备注".Localize();
        }

        protected override IEnumerable<string> GetCommonRemarks()
        {
            var quickPhrases = ObjectsContainer.GetObject<IOrderNoteQuickPhrasesRepository>().GetOrderNoteQuickPhrasesByContentType(2);
            // A null repository result becomes an empty list.
            return quickPhrases?.Select(o => o.Content) ?? new List<string>();
        }

        protected override void OnInit()
        {
        }

        protected override bool OnConfirm(out string msg)
        {
            msg = string.Empty;
            return true;
        }

        protected override bool OnCancel(out string msg)
        {
            msg = string.Empty;
            return true;
        }
    }
}
