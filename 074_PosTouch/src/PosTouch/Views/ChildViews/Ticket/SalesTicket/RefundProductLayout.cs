/*
 * Shows the refund screen: a title label, a bottom bar with confirm, cancel and keyboard-toggle
 * buttons, and a content panel where a child refund view is drawn. The page first calls
 * RegisterAreas, which needs CurrentPage set. ViewBinding then renders the child view into
 * pContent through RenderView, binds the title, wires the buttons to view-model commands and
 * restyles the keyboard toggle as IsOpenKeyBoard changes. Escape runs the cancel command.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using FenreLor;
using FenreLor.Controls;
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.Views.ChildViews.Ticket.SalesTicket.RefundProductForApparel;
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.Ticket.SalesTicket
{
    public partial class RefundProductLayout : MetroPanel, IWinFormLayout
    {
        
        public RefundProductLayout()
        {
            InitializeComponent();
            UpdateLocalize();
            // Shows the toggle for the Restaurant or Apparel industry versions, or whenever the
            // second industry version is Numeral; in every other case it is hidden.
            this.btnKeyboard.Visible = !(PosClientContext.IndustryVersion != IndustryVersion.Restaurant && PosClientContext.IndustryVersion != IndustryVersion.Apparel) || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Numeral;
        }

        /// <summary>
        /// Set by ViewBinding; the keyboard data trigger and the Escape handling read it.
        /// </summary>
        RefundProductViewModel tempViewModel;

        /// <summary>
        /// Re-applies the designer's fonts and texts through Localize. The cancel and confirm fonts
        /// keep the designer's charset 134.
        /// </summary>
        private void UpdateLocalize()
        {
            this.labTitle.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel);
            this.labTitle.Text = "单据号:1234156".Localize();
            this.btnKeyboard.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnKeyboard.Text = "是否弹出数字输入框".Localize();
            this.btnCancel.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            this.btnCancel.Text = "取消".Localize();
            this.btnConfirm.Font = new Font("微软雅黑".Localize(), 16, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            this.btnConfirm.Text = "确认退货".Localize();
        }

        #region IView

        public IViewLocator ViewLocator { get; set; }
        public IWinFormPage CurrentPage { get; set; }

        public void RegisterAreas()
        {
            CurrentPage.RegisterArea(this, LayoutAreaName.RefundProductLayout_Content);
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            // Only the content area is handled; any other area name does nothing.
            switch (areaName)
            {
                case LayoutAreaName.RefundProductLayout_Content:
                    this.DoRenderView(this.pContent, view, viewModel);
                    break;
            }
        }

        public void ViewBinding(object viewModel)
        {
            // Null, or a view model of another type, is ignored, so nothing gets bound and
            // tempViewModel keeps its earlier value.
            if (viewModel == null) return;
            if (viewModel is RefundProductViewModel)
            {
                tempViewModel = viewModel as RefundProductViewModel;
                #region 初始化子界面
                // With multi-color-size on, the apparel refund view is used; both views get the
                // same view model.
                if (PosClientContext.IsUseMultiColorSize)
                    CurrentPage.RenderWinFormView(LayoutAreaName.RefundProductLayout_Content, new RefundProductForApparel.RefundProductView(), tempViewModel);
                else
                    CurrentPage.RenderWinFormView(LayoutAreaName.RefundProductLayout_Content, new RefundProductView(), tempViewModel);
                #endregion

                #region 数据绑定
                this.CreateBinding(this.labTitle, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Title));
                #endregion
                #region 事件绑定
                this.CreateEventBinding(this.btnConfirm, PeltaLin.ControlEventSource.Click,
                    tempViewModel.ConfirmCommand);
                this.CreateEventBinding(this.btnCancel, PeltaLin.ControlEventSource.Click,
                    tempViewModel.CancelCommand);
                this.CreateEventBinding(this.btnKeyboard, PeltaLin.ControlEventSource.Click,
                   tempViewModel.KeyboardCommand);
                // When IsOpenKeyBoard is true the toggle shows the checked icon and Title style;
                // when false, the unchecked icon and Lable style.
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.IsOpenKeyBoard), () =>
                {
                    if (tempViewModel.IsOpenKeyBoard)
                    {
                        this.btnKeyboard.Icon = ResourceManager.GetImageWithDefaultResources("Images.check18x18.png");
                        this.btnKeyboard.Style = "CustomerHeardInformationView.Title";
                    }
                    else
                    {
                        this.btnKeyboard.Icon = ResourceManager.GetImageWithDefaultResources("Images.uncheck18x18.png");
                        this.btnKeyboard.Style = "CustomerHeardInformationView.Lable";
                    }
                }, true);
                #endregion
            }
        }
        #endregion

        #region LayoutAreaMethods
        protected override bool ProcessDialogKey(Keys k)
        {
            switch (k)
            {
                case Keys.Escape:
                    // Escape runs the same cancel command as the cancel button, then returns
                    // false, so the key is reported as not handled.
                    ViewCommandExecutor.RunCommand(tempViewModel.CancelCommand, null);
                    return false;
                default:
                    return base.ProcessDialogKey(k);
            }
        }
        #endregion
    }
}
