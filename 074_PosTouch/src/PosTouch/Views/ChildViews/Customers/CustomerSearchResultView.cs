/*
 * A WinForms list of customer search results. Its columns are "empty", "name", "money" and "key",
 * and the hidden key column holds each row's customer id. ViewBinding loads SearchResultStr as the
 * data source on the UI thread and binds when it has rows. A row click reads the key, finds the
 * matching Customer in SearchResult by UId, and asks the view model to show its details.
 */
using PosTouch.AppControl;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Customers;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views.ChildViews.Customers
{
    public partial class CustomerSearchResultView : ucList, IWinFormView
    {
        /// <summary>
        /// This gives the click handler a non-null view model before ViewBinding replaces it with
        /// the bound one.
        /// </summary>
        private CustomerDetectViewModel tempViewModel = new CustomerDetectViewModel();

        public CustomerSearchResultView()
            : base()
        {
            this.InitializeComponent();
            // The "empty" and "key" columns have zero size, so they are not drawn. Their positions
            // in the column list still count for KeyIndex.
            ucList.Column empty = new ucList.Column("empty", Size.Empty, Point.Empty);
            ucList.Column name = new ucList.Column("name", new Size(160, 20), new Point(0, 20));
            name.Font = new Font("宋体", 10f, FontStyle.Bold);
            name.ForeColor = Color.FromArgb(60, 60, 60);
            name.Icon = PosTouch.Properties.Resources.MemberPhotoMin;

            ucList.Column money = new ucList.Column("money", new Size(90, 20), new Point(165, 20));
            money.Font = new Font("宋体", 10f, FontStyle.Bold);
            money.ForeColor = Color.FromArgb(60, 60, 60);
            ucList.Column ky = new ucList.Column("key", Size.Empty, Point.Empty);

            List<Column> columns = new List<Column>() { empty, name, money, ky };
            this.Columns = columns;
            // Index 3 is the "key" column in list order, so reordering the columns requires
            // changing this value.
            this.KeyIndex = 3;
            IsShowSelectControl = false;
            // Rows are selected on hover, and a title height of 0 hides the header.
            this.SelectedRowTriggerMode = TriggerMode.Hover;
            this.TitleHeight = 0;
            this.RowClicked += new EventHandler(customerSearchResultView_RowClicked);
        }
        #region IWinFormView Members

        string IWinFormView.Name
        {
            get
            {
                return this.Name;
            }
            set
            {
                this.Name = value;
            }
        }

        #endregion

        #region IWinFormView-IView Members
        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel != null && viewModel is CustomerDetectViewModel)
            {
                tempViewModel = viewModel as CustomerDetectViewModel;

                // The lambda ignores ds and reads SearchResultStr from the view model again. Bind
                // runs only for a non-empty list; a null list just clears DataSource.
                new InvokeHelper().SyncInvoke(this, tempViewModel.SearchResultStr, (List<string[]> ds) =>
                {
                    this.DataSource = tempViewModel.SearchResultStr ;
                    if (tempViewModel.SearchResultStr?.Count > 0)
                        this.Bind();
                });
                // This hands AutoDisposable an action that detaches the row-click handler added in
                // the constructor.
                this.AutoDisposable(() =>
                {
                    this.RowClicked -= new EventHandler(customerSearchResultView_RowClicked);
                });
            }
        }

        private void customerSearchResultView_RowClicked(object sender, EventArgs e)
        {
            string key = GetRowKeyValue(sender as Control);
            // A row with an empty key does nothing.
            if (key.Length == 0) return;
            // Convert.ToInt64 throws on a non-numeric key. A key of "1024" matches the Customer
            // whose UId is 1024. A missing SearchResult or no match leaves query null, and then no
            // details are shown.
            Customer query = tempViewModel.SearchResult?.Find(T => T.UId == Convert.ToInt64(key));
            if (query != null)
                tempViewModel.CustomerDetailShow(query, true);
        }
        #endregion

    }
}
