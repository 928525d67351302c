namespace PeltaLin.ProductModule
{
    public partial class CategoryNodeViewModel
    {
        /// <summary>
        /// The node stands for a category of products. Nodes shown among the categories that are
        /// no category (the till's near/over best-before nodes, PosTouch ProductBatchBestBeforeNodeViewModel)
        /// answer false.
        /// </summary>
        public virtual bool IsCategory
        {
            get { return true; }
        }
    }
}
