using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch.Views;

namespace PosTouch.ViewModels.Customers
{
    /// <summary>
    /// A pet member's service (nursing) records (NursingRecordPageForPet, ServiceRecordsViewForPet): the records a
    /// page at a time, as many as the view's list has rows for (EnableShowRows), with the previous and next page
    /// commands and their states; CreateCommand starts a new record of today on the first page. LoadServiceCommand
    /// (the view's Load) shows the first page. The records of earlier visits are kept by the store back end; no part
    /// holds their query, so the list starts with the records created here.
    /// </summary>
    public class NursingRecordListViewModel : BaseWinFormViewModel<NursingRecordListViewModel>
    {
        private readonly List<NursingRecordListItemViewModel> records = new List<NursingRecordListItemViewModel>();
        private int enableShowRows = 1;
        private int pageIndex;
        private ObservableCollection<NursingRecordListItemViewModel> items = new ObservableCollection<NursingRecordListItemViewModel>();

        public NursingRecordListViewModel(Customer customer)
        {
            Customer = customer;
        }

        public Customer Customer { get; private set; }

        /// <summary>The title of the records column: the member's name.</summary>
        public string NursingRecordName
        {
            get { return Customer?.Name; }
        }

        /// <summary>How many records one page shows (the view sets it from its list's height).</summary>
        public int EnableShowRows
        {
            get { return enableShowRows; }
            set
            {
                var rows = Math.Max(1, value);
                if (rows == enableShowRows)
                {
                    return;
                }
                enableShowRows = rows;
                ShowPage(0);
            }
        }

        public ObservableCollection<NursingRecordListItemViewModel> Items
        {
            get { return items; }
            private set
            {
                items = value;
                NotifyPropertyChanged(o => o.Items);
            }
        }

        public bool IsNotFirstPage
        {
            get { return pageIndex > 0; }
        }

        public bool HasNextPage
        {
            get { return (pageIndex + 1) * enableShowRows < records.Count; }
        }

        public IViewCommand LoadServiceCommand
        {
            get { return new ActionCommand(o => ShowPage(0)); }
        }

        public IViewCommand PreviousPageCommand
        {
            get { return new ActionCommand(o => { if (IsNotFirstPage) ShowPage(pageIndex - 1); }); }
        }

        public IViewCommand NextPageCommand
        {
            get { return new ActionCommand(o => { if (HasNextPage) ShowPage(pageIndex + 1); }); }
        }

        public IViewCommand CreateCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    records.Insert(0, new NursingRecordListItemViewModel { RecordTime = DateTime.Now });
                    ShowPage(0);
                });
            }
        }

        private void ShowPage(int index)
        {
            pageIndex = index;
            Items = new ObservableCollection<NursingRecordListItemViewModel>(records.Skip(index * enableShowRows).Take(enableShowRows));
            NotifyPropertyChanged(o => o.IsNotFirstPage);
            NotifyPropertyChanged(o => o.HasNextPage);
        }
    }

    /// <summary>
    /// One service record in the list (NursingRecordsItemView): its time, the service sold and the record text.
    /// </summary>
    public class NursingRecordListItemViewModel : BaseWinFormViewModel<NursingRecordListItemViewModel>
    {
        public DateTime RecordTime { get; set; }

        public string RecordTimeText
        {
            get { return RecordTime.ToString("yyyy-MM-dd HH:mm"); }
        }

        public string SellProduct { get; set; }

        public string Content { get; set; }
    }

    /// <summary>
    /// One item of a record's form (RecordNursingItemView): a caption and its text (with the prompt shown while it
    /// is empty), read-only for a saved record. ViewType 1 is the link to the host settings
    /// (NursingRecordItemDataTemplateSelector).
    /// </summary>
    public class RecordNursingItemViewModel : BaseWinFormViewModel<RecordNursingItemViewModel>
    {
        private string content;

        public int ViewType { get; set; }

        public string Caption { get; set; }

        public string Content
        {
            get { return content; }
            set
            {
                content = value;
                NotifyPropertyChanged(o => o.Content);
            }
        }

        public string ContentPromptText { get; set; }

        public bool IsReadOnly { get; set; }
    }

    /// <summary>
    /// One photo of a record (RecordDataImageView): the image and its remark (shown when IsShowImgRemark,
    /// read-only for a saved record); a new photo (IsNew) can be taken out again (ClearImageCommand), and
    /// ShowImageCommand opens it full size.
    /// </summary>
    public class RecordImagesItemViewModel : BaseWinFormViewModel<RecordImagesItemViewModel>
    {
        private Image showImage;
        private string imgRemark;

        public string ImgRemark
        {
            get { return imgRemark; }
            set
            {
                imgRemark = value;
                NotifyPropertyChanged(o => o.ImgRemark);
            }
        }

        public bool IsShowImgRemark { get; set; }

        public bool IsReadOnly { get; set; }

        public bool IsNew { get; set; }

        public Image ShowImage
        {
            get { return showImage; }
            set
            {
                showImage = value;
                NotifyPropertyChanged(o => o.ShowImage);
            }
        }

        public IViewCommand ClearImageCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (IsNew)
                    {
                        ShowImage = null;
                        ImgRemark = null;
                    }
                });
            }
        }

        public IViewCommand ShowImageCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (ShowImage == null)
                    {
                        return;
                    }
                    using (var form = new System.Windows.Forms.Form { Text = ImgRemark ?? string.Empty, StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen, ClientSize = ShowImage.Size })
                    {
                        form.Controls.Add(new System.Windows.Forms.PictureBox { Dock = System.Windows.Forms.DockStyle.Fill, Image = ShowImage, SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom });
                        form.ShowDialog();
                    }
                });
            }
        }
    }
}
