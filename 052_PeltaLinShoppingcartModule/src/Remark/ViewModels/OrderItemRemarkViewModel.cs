/*
 * Drives the single-item remark dialog, offering the quick phrases of content type 1 as common
 * remarks, the same set the additional-product dialog uses. Confirm and cancel both succeed with
 * an empty message, so nothing is validated.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Core;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ShoppingcartModule.Remark.ViewModels
{
    class OrderItemRemarkViewModel : RemarkViewModel
    {
        public OrderItemRemarkViewModel(string remark)
            : base(remark, true)
        {
            this.Title = "单品备注".Localize();
        }

        protected override IEnumerable<string> GetCommonRemarks()
        {
            var quickPhrases = ObjectsContainer.GetObject<IOrderNoteQuickPhrasesRepository>().GetOrderNoteQuickPhrasesByContentType(1);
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
