/*
 * Default entrance rules driven by PosClientContext.IndustryVersion and by registered
 * repositories. The dining method entrance is hidden for a listed set of non-food versions, and
 * group meal is shown only for catering. Free order is shown for catering and TCM only, and the
 * privilege card is shown only when a rule repository is registered. Other components are left as
 * they are, and every entrance control in this module derives from this class.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;

namespace PeltaLin.PaymentModule
{
    public class IndustryVersionEntranceControl : EntranceControl
    {
        /// <summary>
        /// 初始化购物车区
        /// </summary>
        protected override void InitComponentCore(ComponentViewModel obj)
        {
            base.InitComponentCore(obj);
            if (obj is DiningMethodViewModel)
            {
                // Versions outside this list keep whatever ShowEntrance the component already had.
                // This class never sets it to true.
                if (PosClientContext.IndustryVersion == IndustryVersion.Default ||
                         PosClientContext.IndustryVersion == IndustryVersion.Retail ||
                         PosClientContext.IndustryVersion == IndustryVersion.Auto ||
                         PosClientContext.IndustryVersion == IndustryVersion.Golf ||
                         PosClientContext.IndustryVersion == IndustryVersion.Goods
                    || PosClientContext.IndustryVersion == IndustryVersion.Pet
                    || PosClientContext.IndustryVersion == IndustryVersion.RCK)
                {
                    (obj as DiningMethodViewModel).ShowEntrance = false;
                }

                // Group meal visibility is set independently of the dining method's own
                // visibility, and is true only for catering.
                var groupMealViewModel = (obj as DiningMethodViewModel)?.GroupMealViewModel;
                if (groupMealViewModel != null)
                {
                    if (PosClientContext.IndustryVersion != IndustryVersion.Catering)
                    {
                        groupMealViewModel.ShowEntrance = false;
                    }
                    else
                    {
                        groupMealViewModel.ShowEntrance = true;
                    }
                }
            }
            //处理赠品显示
            if (obj is FreeOrderViewModel)
            {
                // For example, Retail sets ShowEntrance to false and TCM sets it to true.
                if (PosClientContext.IndustryVersion == IndustryVersion.Catering ||
                    PosClientContext.IndustryVersion == IndustryVersion.TCM)
                {
                    (obj as FreeOrderViewModel).ShowEntrance = true;
                }
                else
                {
                    (obj as FreeOrderViewModel).ShowEntrance = false;
                }
            }
            if (obj is PrivilegeCardViewModel)
            {
                // Visibility follows only whether an IPrivilegeCardRuleRepository is available
                // from the container.
                if (ObjectsContainer.GetObject<IPrivilegeCardRuleRepository>(true) != null)
                {
                    (obj as PrivilegeCardViewModel).ShowEntrance = true;
                }
                else
                {
                    (obj as PrivilegeCardViewModel).ShowEntrance = false;
                }
            }
        }
    }
}
