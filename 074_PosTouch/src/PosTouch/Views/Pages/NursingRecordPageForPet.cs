/*
 * Opens a narrower 560x720 Windows Forms page listing nursing records for the given customer, and
 * creates the list view model from that customer.
 */
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Customers;
using System.Drawing;
using System.Windows.Forms;
using PosTouch.Views.ChildViews.Customers.NursingRecord;

namespace PosTouch.Views.Pages
{
    class NursingRecordPageForPet : BaseWinFormPage<NursingRecordsLayoutFotPet>
    {
        /// <summary>
        /// Init Page
        /// </summary>
        public NursingRecordPageForPet(Customer c) : base(true)
        {
            FormSize = new Size(560, 720);
            WindowState = FormWindowState.Normal;
            PageViewModel = new NursingRecordListViewModel(c);
        }
        /// <summary>
        /// Builds a new layout instance each time it is called.
        /// </summary>
        public override NursingRecordsLayoutFotPet RenderPageView()
        {
            return new NursingRecordsLayoutFotPet();
        }
    }
}
