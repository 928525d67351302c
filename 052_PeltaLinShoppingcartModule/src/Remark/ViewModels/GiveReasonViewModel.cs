/*
 * Drives the dialog for a give reason. Its common remarks are the details of user operation
 * reasons of type Give. Confirm refuses an empty remark when the user setting requires one, while
 * cancel succeeds with no check.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.ShoppingcartModule.Remark.ViewModels
{
    class GiveReasonViewModel : RemarkViewModel
    {
        public GiveReasonViewModel(string remark)
            : base(remark, false)
        {
            this.Title = "赠送原因".Localize();
        }

        protected override IEnumerable<string> GetCommonRemarks()
        {
            var userOperationReasons = ObjectsContainer.GetObject<IUserOperationReasonRepository>().GetUserOperationReasonsByType(UserOperationReasonType.Give);
            return userOperationReasons?.Select(o => o.Detail) ?? new List<string>();
        }

        protected override void OnInit()
        {

        }

        protected override bool OnConfirm(out string msg)
        {
            // Both conditions must hold, so when GiveReasonCheckKey is not "1", an empty remark is
            // accepted. The returned message is what the views show as an alert.
            if (InstanceFactory.Current.GetInstance<IUserConfigRepository>().EqualsValue(UserConfigKeys.GiveReasonCheckKey, "1") && string.IsNullOrEmpty(this.Remark))
            {
                msg = "赠送原因必填！".Localize();
                return false;
            }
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
