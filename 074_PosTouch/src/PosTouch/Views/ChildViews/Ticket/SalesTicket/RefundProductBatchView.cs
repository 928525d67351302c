/*
 * A panel shows a refund screen for one product. Its labels and buttons get localized fonts and
 * captions when it is built. ViewBinding then ties the title to the view model's product name and
 * fills the scrolling content area with one item view per batch entry. The confirm and cancel
 * buttons forward their clicks to the view model's commands. A host is expected to construct the
 * panel first and then call ViewBinding with a RefundProductBatchViewModel.
 */
using PeltaLin;
using FenreLor.Controls;
using PosTouch.ViewModels.TicketViewModels;
using System;
using System.Drawing;

namespace PosTouch.Views.ChildViews.Ticket.SalesTicket
{
  public partial class RefundProductBatchView : MetroPanel, IWinFormView, IView, IDisposable
  {
    public RefundProductBatchView()
    {
      // UpdateLocalize runs after InitializeComponent so that the labels and buttons it changes
      // already exist.
      this.InitializeComponent();
      this.UpdateLocalize();
    }

    /// <summary>
    /// Each control's font family name also goes through Localize, so the typeface can vary by
    /// language. labTitle gets a font but no text here, because its text comes from binding.
    /// </summary>
    private void UpdateLocalize()
    {
      this.labTitle.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel);
      this.metroLabel8.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, (byte) 134);
      this.metroLabel8.Text = "退货数量".Localize();
      this.metroLabel7.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, (byte) 134);
      this.metroLabel7.Text = "供应商".Localize();
      this.metroLabel6.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, (byte) 134);
      this.metroLabel6.Text = "可退数量".Localize();
      this.metroLabel5.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, (byte) 134);
      this.metroLabel5.Text = "保质期".Localize();
      this.metroLabel3.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, (byte) 134);
      this.metroLabel3.Text = "有效期".Localize();
      this.metroLabel2.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, (byte) 134);
      this.metroLabel2.Text = "生产日期".Localize();
      this.metroLabel4.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, (byte) 134);
      this.metroLabel4.Text = "批号".Localize();
      this.btnCancel.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, (byte) 134);
      this.btnCancel.Text = "取消".Localize();
      this.btnConfirm.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, (byte) 134);
      this.btnConfirm.Text = "确定".Localize();
    }

    /// <summary>
    /// Set by the hosting code; nothing in this class reads it.
    /// </summary>
    public IViewLocator ViewLocator { get; set; }

    public IWinFormPage CurrentPage { get; set; }

    public void ViewBinding(object viewModel)
    {
      // A null view model, or any object of another type, leaves the panel unbound without raising
      // an error.
      if (null == viewModel)
        return;
      if (viewModel is RefundProductBatchViewModel)
      {
        RefundProductBatchViewModel derivedViewModel = viewModel as RefundProductBatchViewModel;
        // Taking the property name from a lambda, not a literal string, keeps this binding in step
        // if the property is renamed.
        this.CreateBinding((object) this.labTitle, "Text", (object) derivedViewModel, derivedViewModel.GetPropertyName((System.Linq.Expressions.Expression<System.Func<RefundProductBatchViewModel, object>>) (o => o.ProductName)));
        // One RefundProductBatchItemView is created inside the panel's inner area for each entry
        // in the list.
        this.CreateItemsBinding<RefundProductBatchItemView, RefundProductBatchViewModel, RefundProductBatchItemViewModel>((object) this.pContent.InnerPanel, derivedViewModel, (System.Linq.Expressions.Expression<System.Func<RefundProductBatchViewModel, System.Collections.Generic.IEnumerable<RefundProductBatchItemViewModel>>>) (o => o.RefundProductBatchItemViewModelList), true);
        // Clicks run the command with no parameter.
        this.CreateEventBinding((object) this.btnConfirm, ControlEventSource.Click, derivedViewModel.ConfirmCommand, null);
        this.CreateEventBinding((object) this.btnCancel, ControlEventSource.Click, derivedViewModel.CancelCommand, null);
      }
    }

    /// <summary>
    /// The explicit interface property reads and writes the control's own Name.
    /// </summary>
    string IWinFormView.Name
    {
      get => this.Name;
      set => this.Name = value;
    }
  }
}
