namespace PeltaLin.Domain.Objects
{
    public partial class V_TicketItem
    {
        /// <summary>
        /// Puts the line into a combo package: Package is always assigned (null included); the
        /// combo group and its batch are taken from the package when there is one (as the
        /// checkout's own package step does).
        /// </summary>
        public void SetPackageInfo(TicketItemPackage package)
        {
            Package = package;
            if (package != null)
            {
                GroupUId = package.PromotionComboGroupUId;
                GroupBatchUId = package.GroupBatchUId;
            }
        }
    }
}
