/*
 * Shows a customer's summary card: round photo, name, card number, phone, spending figures,
 * balance, points and, when present, the follow-up guiders. The constructor builds the designer
 * controls, reapplies localized fonts and captions, and loads a default photo. ViewBinding then
 * ties each value label to a CustomerDetectDetailViewModel property and the detail button to its
 * command. A data trigger on the guider list reveals a hidden guider row once, growing the panel
 * and pushing the lower rows down. The RetailGift industry version shows recharge totals in place
 * of average price and visit count, and swaps the card and phone rows.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using FenreLor.Controls;
using PosTouch.ViewModels.Customers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.Customers.CustomerRight
{
    public partial class CustomerHeardInformationView : MetroPanel, IWinFormView
    {
        /// <summary>
        /// Set after the first SizeChange so the 25-pixel growth happens at most once per instance.
        /// Without it, every later guider-list change would add another 25 pixels and shift the
        /// rows again.
        /// </summary>
        private bool IsSetSize = false;
        #region Designer Instances
        private MetroLabel labCustomerName;
        private MetroLabel metroLabel2;
        private MetroLabel metroLabel3;
        private MetroButton btnCustomerDetail;
        private MetroLabel labCustomerCardNO;
        private MetroLabel labCustomerTel;
        private MetroLabel metroLabel6;
        private MetroLabel labSaleTotalAmount;
        private MetroLabel metroLabel9;
        private MetroLabel metroLabel10;
        private MetroLabel labLastVisit;
        private MetroLabel labAverageAmount;
        private MetroLabel metroLabel13;
        private MetroLabel metroLabel14;
        private MetroButton metroButton3;
        private MetroButton metroButton4;
        private MetroLabel labCustomerAmount;
        private MetroLabel labCustomerPoints;
        private PictureBox pbPhotoPath;
    	private MetroLabel metroLabel1;
        private MetroLabel labGuiders;
        private MetroLabel labConsumeTimes;
        #endregion
        /// <summary>
        /// Reapplies each control's font with the localized family name at the same pixel sizes the
        /// designer uses, and localizes the fixed captions. Labels whose text later comes from
        /// ViewBinding, such as card number, phone and the amounts, only get a font here.
        /// </summary>
        private void UpdateLocalize()
        {
            labCustomerName.Font = new Font("微软雅黑".Localize(), 16.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            labCustomerName.Text = "张女士".Localize();

            metroLabel2.Font = new Font("微软雅黑".Localize(), 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel2.Text = "卡号".Localize();

            metroLabel3.Font = new Font("微软雅黑".Localize(), 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel3.Text = "电话".Localize();

            btnCustomerDetail.Font = new Font("微软雅黑".Localize(), 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            btnCustomerDetail.Text = "详情 >".Localize();

            labCustomerCardNO.Font = new Font("微软雅黑".Localize(), 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);

            labCustomerTel.Font = new Font("微软雅黑".Localize(), 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);

            metroLabel6.Font = new Font("微软雅黑".Localize(), 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);

            labConsumeTimes.Font = new Font("微软雅黑".Localize(), 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            labConsumeTimes.Text = "消费99次".Localize();

            labSaleTotalAmount.Font = new Font("微软雅黑".Localize(), 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);

            metroLabel9.Font = new Font("微软雅黑".Localize(), 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel9.Text = "近三十天:".Localize();

            metroLabel10.Font = new Font("微软雅黑".Localize(), 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel10.Text = "累计消费:".Localize();

            labLastVisit.Font = new Font("微软雅黑".Localize(), 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            labLastVisit.Text = "09月18日".Localize();

            labAverageAmount.Font = new Font("微软雅黑".Localize(), 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);

            metroLabel13.Font = new Font("微软雅黑".Localize(), 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel13.Text = "平均单价:".Localize();

            metroLabel14.Font = new Font("微软雅黑".Localize(), 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel14.Text = "上次回访:".Localize();

            metroButton3.Font = new Font("微软雅黑".Localize(), 16.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            metroButton3.Text = "余额".Localize();

            labCustomerAmount.Font = new Font("微软雅黑".Localize(), 18.0f, FontStyle.Regular, GraphicsUnit.Pixel);

            metroButton4.Font = new Font("微软雅黑".Localize(), 16.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            metroButton4.Text = "积分".Localize();

            labCustomerPoints.Font = new Font("微软雅黑".Localize(), 18.0f, FontStyle.Regular, GraphicsUnit.Pixel);

            metroLabel1.Font = new Font("微软雅黑".Localize(), 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel1.Text = "归属导购:".Localize();

            labGuiders.Font = new Font("微软雅黑".Localize(), 14.0f, FontStyle.Regular, GraphicsUnit.Pixel);

        }

        #region Constructors
        public CustomerHeardInformationView()
        {
            // The controls are created here, so this call must come before UpdateLocalize touches
            // them.
            InitializeComponent();
            UpdateLocalize();
            // Default picture. The PhotoPath binding targets ImageLocation, which loads its own
            // image into the box.
            pbPhotoPath.Image = Properties.Resources.customerPhoto;
        }
        #endregion

        #region Properties
        public IViewLocator ViewLocator { get; set; }
        public IWinFormPage CurrentPage { get; set; }
        #endregion
        /// <summary>
        /// The designer places the hidden guider row at y=113, exactly where the cumulative-spend
        /// row sits. Showing it therefore pushes every row below down by 25 pixels and grows the
        /// panel to match. Height 230 becomes 255, cumulative spend moves from 113 to 138, the
        /// thirty-day row from 138 to 163, and the balance and points buttons from 172 to 197. The
        /// photo, name, card and phone rows stay where they are.
        /// </summary>
        private void SizeChange()
        {
            metroLabel1.Visible = true;
            labGuiders.Visible = true;

            this.Size = new Size(this.Size.Width, this.Size.Height + 25);
            metroLabel10.Location = new Point(metroLabel10.Location.X, metroLabel10.Location.Y + 25);
            labSaleTotalAmount.Location = new Point(labSaleTotalAmount.Location.X, labSaleTotalAmount.Location.Y + 25);

            metroLabel13.Location = new Point(metroLabel13.Location.X, metroLabel13.Location.Y + 25);
            labAverageAmount.Location = new Point(labAverageAmount.Location.X, labAverageAmount.Location.Y + 25);

            metroLabel9.Location = new Point(metroLabel9.Location.X, metroLabel9.Location.Y + 25);
            labConsumeTimes.Location = new Point(labConsumeTimes.Location.X, labConsumeTimes.Location.Y + 25);

            metroLabel14.Location = new Point(metroLabel14.Location.X, metroLabel14.Location.Y + 25);
            labLastVisit.Location = new Point(labLastVisit.Location.X, labLastVisit.Location.Y + 25);

            metroButton3.Location = new Point(metroButton3.Location.X, metroButton3.Location.Y + 25);
            metroButton4.Location = new Point(metroButton4.Location.X, metroButton4.Location.Y + 25);
        }
        /// <summary>
        /// For a null or differently typed view model, only the industry-specific relabeling at the
        /// end runs. The formatted bindings pass "0" and a pattern such as "¥0.##", which shows at
        /// most two decimals: 12356.35 reads ¥12356.35 and 12 reads ¥12. Points use the same
        /// pattern without the currency sign.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            if (viewModel != null && viewModel is CustomerDetectDetailViewModel)
            {
                CustomerDetectDetailViewModel tempViewModel = viewModel as CustomerDetectDetailViewModel;
                this.CreateBinding(pbPhotoPath, "ImageLocation", tempViewModel, tempViewModel.GetPropertyName(o => o.PhotoPath));
                this.CreateBinding(labCustomerName, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.CustomerName));
                this.CreateBinding(labCustomerCardNO, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.CustomerCardNO));
                this.CreateBinding(labCustomerTel, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.CustomerTel));
                this.CreateBinding(labSaleTotalAmount, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.SaleTotalAmount), true, DataSourceUpdateMode.OnValidation, "0", "¥0.##");
                // RetailGift reuses the average-price and visit-count labels for total recharge
                // and used recharge, both formatted as currency. Their captions are renamed at the
                // end of this method to match.
                if(PosClientContext.IndustryVersion == IndustryVersion.RetailGift)
                {
                    this.CreateBinding(labAverageAmount, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.TotalRecharge), true, DataSourceUpdateMode.OnValidation, "0", "¥0.##");
                    this.CreateBinding(labConsumeTimes, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.UsedRecharge), true, DataSourceUpdateMode.OnValidation, "0", "¥0.##");
                }
                else
                {
                    this.CreateBinding(labAverageAmount, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.AverageAmount), true, DataSourceUpdateMode.OnValidation, "0", "¥0.##");
                    // Bound without a format, so the view model's text is shown as it is.
                    this.CreateBinding(labConsumeTimes, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.ShowConsumeTimes));
                }
                
                this.CreateBinding(labCustomerAmount, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.CustomerAmount), true, DataSourceUpdateMode.OnValidation, "0", "¥0.##");
                this.CreateBinding(labCustomerPoints, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.CustomerPoints), true, DataSourceUpdateMode.OnValidation, "0", "0.##");
                this.CreateBinding(labLastVisit, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.LastVisit));

                // Clicking the details button runs the view model's CustomerDetailCommand.
                this.CreateEventBinding(btnCustomerDetail, ControlEventSource.Click, tempViewModel.CustomerDetailCommand);

                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.PhotoPath), () =>
                {
                }, true);
                // Reacts to changes in the guider list. A null or empty list does nothing, so the
                // guider row stays hidden and the layout is unchanged.
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.FllowupGuiders), () =>
                {
                    if (tempViewModel.FllowupGuiders != null&&tempViewModel.FllowupGuiders.Count>0)
                    {
                        if (!IsSetSize)
                        {
                            SizeChange();
                            IsSetSize = true;
                        }
                        List<String> arr=new List<string>();
                        foreach(CustomerFllowupGuiders m in tempViewModel.FllowupGuiders)
                        {
                            arr.Add(m.guiderName);
                        }
                        if(arr.Any())
                        {
                            // Shows at most two names joined by "、", and appends "..." when there
                            // are more. Guiders A, B and C give "A、B...", while a single guider A
                            // gives "A".
                            labGuiders.Text = String.Join("、", arr.ToArray(), 0, arr.Count > 2 ? 2 : arr.Count);
                            if (arr.Count > 2)
                                labGuiders.Text += "...";
                        }
                    }
                }, true);
            }
            // Runs even when no view model was bound. Renames captions for the recharge figures
            // and swaps the card and phone rows, putting phone at y=43 and the other row at y=68.
            // Each value label moves together with its caption.
            if (PosClientContext.IndustryVersion == IndustryVersion.RetailGift)
            {
                this.metroLabel2.Text = "门店";
                this.metroLabel13.Text = "累计充值";
                this.metroLabel9.Text = "累计消耗";
                this.metroLabel2.Location = new Point(100, 68);
                this.labCustomerCardNO.Location = new Point(140, 68);
                this.metroLabel3.Location = new Point(100, 43);
                this.labCustomerTel.Location = new Point(140, 43);
            }
        }
        /// <summary>
        /// Clips the photo box to the ellipse inscribed in its client rectangle, which the designer
        /// sets to 76×76, so the photo is drawn as a circle.
        /// </summary>
        protected override void OnCreateControl()
        {
            GraphicsPath p = new GraphicsPath();
            p.AddEllipse(pbPhotoPath.ClientRectangle);
            Region r = new Region(p);
            pbPhotoPath.Region = r;
            p.Dispose();
            r.Dispose();
            base.OnCreateControl();
        }
    }
}
