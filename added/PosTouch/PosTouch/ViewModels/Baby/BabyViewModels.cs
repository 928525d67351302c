namespace PosTouch.ViewModels.Baby
{
    /// <summary>
    /// Adding a member's baby (BabyAddPage, BabyAddView) and choosing the baby's product tags
    /// (BabyProductTagSelectPage); the pages and views use no member of it.
    /// </summary>
    public class BabyAddViewModel : BaseWinFormViewModel<BabyAddViewModel>
    {
    }

    /// <summary>
    /// A baby's details and growth record (BabyDetailPage, BabyGrowthTrajectoryPage); the pages and views use no
    /// member of it.
    /// </summary>
    public class BabyDetailViewModel : BaseWinFormViewModel<BabyDetailViewModel>
    {
    }

    /// <summary>
    /// Choosing between a baby and a pregnancy record and editing the pregnancy (BabyFunctionSelectView,
    /// PregnancyPage, PregnancyEditPage); the pages and views use no member of it.
    /// </summary>
    public class BabyFunctionSelectViewModel : BaseWinFormViewModel<BabyFunctionSelectViewModel>
    {
    }
}
