namespace PosTouch.Views
{
    /// <summary>
    /// A screen part: binds itself to its view model and knows the locator that navigates between pages.
    /// </summary>
    public interface IView
    {
        IViewLocator ViewLocator { get; set; }

        void ViewBinding(object viewModel);
    }

    /// <summary>
    /// A view with named areas: it registers them with its page and renders child views into them.
    /// </summary>
    public interface ILayout
    {
        void RegisterAreas();

        void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel);
    }

    public interface IWinFormLayout : ILayout, IWinFormView
    {
    }

    public interface IWPFLayout : ILayout, IWPFView
    {
    }

    /// <summary>
    /// Picks the view that shows a given view model.
    /// </summary>
    public interface IDataTemplateSelector
    {
        IView GetView(object viewModel);
    }
}
