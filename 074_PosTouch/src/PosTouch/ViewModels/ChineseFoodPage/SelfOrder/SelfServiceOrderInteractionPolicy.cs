/*
 * Decides how a self-service order action is presented based on its entry. Only Client surfaces
 * failures to the user, and unknown entries get a generic display name.
 */
namespace PosTouch.ViewModels.ChineseFoodPage.SelfOrder
{
    public static class SelfServiceOrderInteractionPolicy
    {
        public static bool ShouldShowFailure(SelfServiceOrderEntry entry)
        {
            return entry == SelfServiceOrderEntry.Client;
        }

        public static string GetEntryName(SelfServiceOrderEntry entry)
        {
            switch (entry)
            {
                case SelfServiceOrderEntry.Client: return "手动";
                case SelfServiceOrderEntry.Auto: return "自动重试";
                case SelfServiceOrderEntry.Sync: return "Sync";
                default: return "未知";
            }
        }
    }
}
