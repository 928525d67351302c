using PosTouch.Views;

namespace PosTouch.ViewModels.AI
{
    /// <summary>
    /// A product's learnt pictures as the page view model of ProductKnowledgeViewPage (the product
    /// knowledge window shows the group): a page view model carries the locator of its page.
    /// </summary>
    public partial class AIProductImageGroup : IViewModel
    {
        public IViewLocator ViewLocator { get; set; }
    }
}
