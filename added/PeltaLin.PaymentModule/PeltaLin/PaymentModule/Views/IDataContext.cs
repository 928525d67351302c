namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// A page whose view model is handed to it by the controller (OrderOperateViewBase and the order
    /// operation pages). Held in no part: written from OrderOperateViewBase, which implements both.
    /// </summary>
    public interface IDataContext
    {
        object DataContext { get; }

        void SetDataContext(object dataContext);
    }

    /// <summary>The typed view model of such a page.</summary>
    public interface IDataContext<out T>
    {
        T GetDataContext();
    }
}
