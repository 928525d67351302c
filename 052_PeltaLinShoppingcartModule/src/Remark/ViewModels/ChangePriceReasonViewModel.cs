/*
 * Drives the dialog for a price change reason, passing false as the base's second argument. Its
 * common remarks are the quick phrases of content type 5, and confirm and cancel both succeed with
 * an empty message.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;
using PeltaLin.Infrastructure;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.ShoppingcartModule.Remark.ViewModels
{
    class ChangePriceReasonViewModel : RemarkViewModel
    {
        public ChangePriceReasonViewModel(string remark)
            : base(remark, false)
        {
            this.Title = "改价原因".Localize();
        }

        protected override IEnumerable<string> GetCommonRemarks()
        {
            var quickPhrases = InstanceFactory.Current.GetInstance<IOrderNoteQuickPhrasesRepository>().GetOrderNoteQuickPhrasesByContentType(5);
            // A null repository result becomes an empty list.
            return quickPhrases?.Select(T => T.Content) ?? new List<string>();
        }

        protected override bool OnCancel(out string msg)
        {
            msg = string.Empty;
            return true;
        }

        protected override bool OnConfirm(out string msg)
        {
            msg = string.Empty;
            return true;
        }

        protected override void OnInit()
        {
        }
    }
}
