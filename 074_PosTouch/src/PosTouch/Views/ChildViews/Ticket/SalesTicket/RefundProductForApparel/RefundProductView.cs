/*
 * A WinForms refund screen with a fixed 40-pixel row of column captions above a scrollable panel.
 * That panel holds one RefundProductItemView per refund item. The constructor lays out the
 * designer controls and then replaces the caption fonts and texts with localized ones.
 * ViewBinding, given a RefundProductViewModel, binds the view model's RefundProductItems
 * collection to the scroll panel's inner panel, so the item rows come from the view model rather
 * than from the designer.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.TicketViewModels;
using System.Linq.Expressions;
using PosTouch.ViewModels;
using PeltaLin;

namespace PosTouch.Views.ChildViews.Ticket.SalesTicket.RefundProductForApparel
{
    public partial class RefundProductView : FenreLor.Controls.MetroPanel, IWinFormView
    {
        public RefundProductView()
        {
            InitializeComponent();
            // This must run after InitializeComponent, since it overwrites labels created there.
            // The color and size captions, metroLabel2 and metroLabel3, get only a new font, so
            // they keep the titles that the designer code reads from PosClientContext.
            UpdateLocalize();
        }

        private void UpdateLocalize()
        {
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel1.Text = "折后价".Localize();
            this.metroLabel7.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel7.Text = "退货数量".Localize();
            this.metroLabel6.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel6.Text = "数量".Localize();
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel5.Text = "单价".Localize();
            this.metroLabel4.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel4.Text = "商品名称".Localize();
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel8.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel8.Text = "溯源码".Localize();
        }
        #region IWinFormView 成员


        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }
        #endregion

        #region IView 成员

        /// <summary>
        /// 对目标对象进行绑定 目标对象如果不匹配 则不绑定
        /// </summary>
        /// <param name="viewModel"></param>
        public void ViewBinding(object viewModel)
        {
            // A null argument or another view model type is ignored, and no item binding is made.
            if (viewModel == null) return;
            if (viewModel is RefundProductViewModel)
            {
                // Item rows go into pContent.InnerPanel, the area below the caption row that
                // starts at y = 40, so the captions stay fixed while the rows scroll.
                RefundProductViewModel viewModelExtension = viewModel as RefundProductViewModel;

                //绑定子项

                this.CreateItemsBinding<RefundProductItemView, RefundProductViewModel, RefundProductItemViewModel>(
                    this.pContent.InnerPanel, viewModelExtension, o => o.RefundProductItems, true);
            }
            
        }
        #endregion
    }
}
