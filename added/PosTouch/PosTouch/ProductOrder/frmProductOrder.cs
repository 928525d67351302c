namespace PosTouch.ProductOrder
{
    /// <summary>
    /// 【网络订单】 The web-order form, as the restaurant floor opens it (modal, topmost, then
    /// disposed). Its two part files (074 ProductOrder/frmProductOrder.cs and .2.cs: the order list,
    /// its designer and the web-order handling) are left out, see there; they declare this same
    /// partial class and join it when built (they bring the constructor and the controls).
    /// </summary>
    public partial class frmProductOrder : BaseForm
    {
    }
}
