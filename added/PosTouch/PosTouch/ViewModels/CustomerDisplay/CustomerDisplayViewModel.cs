using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Media;
using PeltaLin.Domain.Objects;
using PosTouch.DAL;

namespace PosTouch.ViewModels.CustomerDisplay
{
    /// <summary>
    /// What the customer display shows (CustomerDisplayLayout and its views, the CZ/New displays): the store
    /// (CurrentStoreInfo: its photo and the evaluation link of the QR code), the member's photo (PhotoPath), the
    /// store's advertisements (Carousels, from the till's secondScreenAD rows: CustomerDisplayCarousels) and the
    /// product being weighed (productUid, Quantity, IsWeightCurrentProduct). The views put the pictures they load in
    /// StorePicSource and CustomerPicSource.
    /// </summary>
    public class CustomerDisplayViewModel : BaseWinFormViewModel<CustomerDisplayViewModel>
    {
        private string photoPath;
        private object quantity = 0m;
        private bool isWeightCurrentProduct;
        private ImageSource storePicSource;
        private ImageSource customerPicSource;

        public CustomerDisplayViewModel(StoreInfo storeInfo = null)
        {
            CurrentStoreInfo = storeInfo ?? new StoreInfo();
            Carousels = new ObservableCollection<object>(CustomerDisplayCarousels.Create(new SecondScreenADService().GetSecondScreenAD().Select(o => o.FileUrl)));
        }

        public StoreInfo CurrentStoreInfo { get; set; }

        public ObservableCollection<object> Carousels { get; private set; }

        public string PhotoPath
        {
            get { return photoPath; }
            set
            {
                photoPath = value;
                NotifyPropertyChanged(o => o.PhotoPath);
            }
        }

        public long productUid { get; set; }

        public object Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                NotifyPropertyChanged(o => o.Quantity);
            }
        }

        public bool IsWeightCurrentProduct
        {
            get { return isWeightCurrentProduct; }
            set
            {
                isWeightCurrentProduct = value;
                NotifyPropertyChanged(o => o.IsWeightCurrentProduct);
            }
        }

        public ImageSource StorePicSource
        {
            get { return storePicSource; }
            set
            {
                storePicSource = value;
                NotifyPropertyChanged(o => o.StorePicSource);
            }
        }

        public ImageSource CustomerPicSource
        {
            get { return customerPicSource; }
            set
            {
                customerPicSource = value;
                NotifyPropertyChanged(o => o.CustomerPicSource);
            }
        }
    }

    /// <summary>
    /// The carousel items of the customer display's advertisements: a video file (by its extension) plays in a media
    /// element (CarouselMediaElementViewModel), any other file is shown as a picture (CarouselImgViewModel);
    /// advertisements without a file are skipped. The order of the advertisements is kept.
    /// </summary>
    public static class CustomerDisplayCarousels
    {
        private static readonly string[] VideoExtensions = { ".mp4", ".avi", ".wmv", ".mov", ".mkv", ".flv", ".mpg", ".mpeg", ".m4v" };

        public static List<object> Create(IEnumerable<string> fileUrls)
        {
            var items = new List<object>();
            foreach (var url in fileUrls ?? Enumerable.Empty<string>())
            {
                if (string.IsNullOrWhiteSpace(url))
                {
                    continue;
                }
                items.Add(IsVideo(url) ? (object)new CarouselMediaElementViewModel(url) : new CarouselImgViewModel(url));
            }
            return items;
        }

        private static bool IsVideo(string url)
        {
            var path = url;
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                path = uri.AbsolutePath;
            }
            var extension = Path.GetExtension(path.Split('?', '#')[0]);
            return VideoExtensions.Contains(extension, StringComparer.OrdinalIgnoreCase);
        }
    }
}
