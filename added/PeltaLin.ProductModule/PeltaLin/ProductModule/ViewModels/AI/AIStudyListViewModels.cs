/*
 * Builds the view models for the AI study list, which shows learnt product pictures grouped by
 * barcode. Build turns repository picture records into groups, newest picture first. Each picture
 * model holds its group, and each group holds the collection it sits in, so deleting a picture can
 * drop an emptied group from the list the window shows. AIStudyListViewModel fetches one
 * keyword-filtered page at a time. AIStudyListInvalidViewModel loads every picture and keeps only
 * the barcodes that match no product.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ProductModule.ViewModels.AI
{
    /// <summary>
    /// One learnt picture of the AI study list, removable from its group.
    /// </summary>
    public class AIProductImageViewModel : AIProductKnowledgeModel
    {
        /// <summary>
        /// The owning group; RemoveCommand deletes through it so the group's count, preview and
        /// membership in the list stay in step.
        /// </summary>
        private readonly AIProductImageGroup group;

        public AIProductImageViewModel(AIProductImage image, AIProductImageGroup group)
        {
            Id = image.Id;
            IdentityId = image.IdentityId;
            Barcode = image.Barcode;
            Name = image.Name;
            ImageBuffer = image.ImageBuffer;
            CreatedDate = image.CreatedDate;
            this.group = group;
        }

        public IViewCommand RemoveCommand
        {
            get
            {
                // A new command is built on each get; nothing is removed unless the user confirms
                // with OK.
                return new ActionCommand(obj =>
                {
                    var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                    if (messageController.OKCancel("是否删除该图片".Localize(), "提示".Localize(), "确定".Localize(), "取消".Localize()) != MessageBoxResult.OK)
                    {
                        return;
                    }
                    group.RemoveImage(this);
                });
            }
        }
    }

    /// <summary>
    /// The learnt pictures of one barcode (AIStudyListWindow rows, AIStudyListDetailWindow).
    /// </summary>
    public class AIProductImageGroup : Bindable
    {
        /// <summary>
        /// The list this group is shown in, shared by all groups from one Build call; when null, an
        /// emptied group is not removed from any list.
        /// </summary>
        private readonly ObservableCollection<AIProductImageGroup> groups;

        public AIProductImageGroup(ObservableCollection<AIProductImageGroup> groups)
        {
            this.groups = groups;
            Images = new ObservableCollection<AIProductImageViewModel>();
        }

        public string Barcode { get; set; }

        public string Name { get; set; }

        public ObservableCollection<AIProductImageViewModel> Images { get; private set; }

        /// <summary>
        /// Images is ordered newest first by Build, so this previews the three latest pictures;
        /// being computed, it changes only when RemoveImage raises its notification.
        /// </summary>
        public List<AIProductImageViewModel> ImagesTake3 => Images.Take(3).ToList();

        public int ImageCount => Images.Count;

        /// <summary>
        /// Removes the picture from the recogniser (when one runs) and from the till's image store;
        /// an emptied group leaves the list.
        /// </summary>
        public void RemoveImage(AIProductImageViewModel image)
        {
            // A null service means no recogniser engine is configured, and only the local record
            // is deleted.
            var service = AIRecognitionServiceFactory.Create();
            if (service != null)
            {
                var result = service.AIDelete(new AIProductScanRequestModel { BarCode = image.Barcode, ImageName = image.IdentityId });
                // A refusal from the engine only shows its message; the local record, log entry
                // and list row are removed regardless.
                if (result != null && !result.Result && !string.IsNullOrWhiteSpace(result.Msg))
                {
                    InstanceFactory.Current.GetInstance<IMessageController>().Alert(result.Msg);
                }
            }
            ObjectsContainer.GetObject<IAIProductImageRepository>().Remove(image.IdentityId);
            ObjectsContainer.GetObject<ILogServices>().AddAIScanOperate(AIScanEmun.StudyPageDelete, AIScanOperateEmun.StudyDeleteProduct, 0, $"ai study page delete barcode:{image.IdentityId}", null);
            Images.Remove(image);
            if (ImageCount == 0)
            {
                // After the last picture goes, the group removes itself, so a barcode with no
                // pictures never stays listed.
                groups?.Remove(this);
            }
            // Both properties are computed from Images and raise no change events of their own, so
            // bindings must be told here.
            RaiseNotifyPropertyChanged("ImageCount");
            RaiseNotifyPropertyChanged("ImagesTake3");
        }

        internal static ObservableCollection<AIProductImageGroup> Build(IEnumerable<AIProductImage> images, System.Func<string, bool> keep)
        {
            var result = new ObservableCollection<AIProductImageGroup>();
            // A null sequence or null records are skipped; records with a null barcode form one
            // group of their own.
            foreach (var byBarcode in (images ?? Enumerable.Empty<AIProductImage>()).Where(o => o != null).GroupBy(o => o.Barcode))
            {
                // A null filter keeps every barcode.
                if (keep != null && !keep(byBarcode.Key)) continue;
                // The group takes its name from the first record of the barcode in source order,
                // before the records are sorted by date.
                var group = new AIProductImageGroup(result) { Barcode = byBarcode.Key, Name = byBarcode.First().Name };
                foreach (var image in byBarcode.OrderByDescending(o => o.CreatedDate))
                {
                    group.Images.Add(new AIProductImageViewModel(image, group));
                }
                result.Add(group);
            }
            return result;
        }
    }

    /// <summary>
    /// The AI study list (AIStudyListWindow): the learnt pictures grouped by barcode, searched by
    /// a keyword, a page at a time.
    /// </summary>
    public class AIStudyListViewModel : Bindable
    {
        private const int PageSize = 20;
        private string keyword;
        private int pageIndex = 1;
        private int recordCount;
        private ObservableCollection<AIProductImageGroup> groups = new ObservableCollection<AIProductImageGroup>();

        public AIStudyListViewModel()
        {
            Load();
        }

        public string Keyword
        {
            get { return keyword; }
            set { RaiseNotifyPropertyChanged(ref keyword, value); }
        }

        public ObservableCollection<AIProductImageGroup> Groups
        {
            get { return groups; }
            private set { RaiseNotifyPropertyChanged(ref groups, value); }
        }

        public int PageIndex
        {
            get { return pageIndex; }
            private set { RaiseNotifyPropertyChanged(ref pageIndex, value); }
        }

        public int RecordCount
        {
            get { return recordCount; }
            private set { RaiseNotifyPropertyChanged(ref recordCount, value); }
        }

        /// <summary>
        /// A new keyword changes the result count, so the search restarts from page 1.
        /// </summary>
        public IViewCommand SearchCommand => new ActionCommand(obj => { PageIndex = 1; Load(); });

        public IViewCommand NextPageCommand => new ActionCommand(obj =>
        {
            // With PageSize 20 and RecordCount 45, page 2 moves on because 40 < 45, but page 3
            // stops because 60 >= 45.
            if (PageIndex * PageSize >= RecordCount) return;
            PageIndex++;
            Load();
        });

        public IViewCommand PreviousPageCommand => new ActionCommand(obj =>
        {
            if (PageIndex <= 1) return;
            PageIndex--;
            Load();
        });

        private void Load()
        {
            int count;
            // A null keyword is sent as an empty string; count replaces RecordCount, which the
            // next-page check relies on.
            var images = ObjectsContainer.GetObject<IAIProductImageRepository>().GetRanges(Keyword ?? string.Empty, PageIndex, PageSize, out count);
            RecordCount = count;
            // Only the records of this page are grouped, and the groups replace the whole
            // collection.
            Groups = AIProductImageGroup.Build(images, null);
        }
    }

    /// <summary>
    /// The invalid study records (AIStudyListInvalidWindow): learnt pictures whose barcode is no
    /// longer a product of the till; a whole barcode's pictures can be deleted.
    /// </summary>
    public class AIStudyListInvalidViewModel : Bindable
    {
        private ObservableCollection<AIProductImageGroup> groups;

        public AIStudyListInvalidViewModel()
        {
            Load();
        }

        public ObservableCollection<AIProductImageGroup> Groups
        {
            get { return groups; }
            private set { RaiseNotifyPropertyChanged(ref groups, value); }
        }

        public void DeleteBarCodeGroup(string barcode)
        {
            var group = Groups?.FirstOrDefault(o => o.Barcode == barcode);
            if (group == null) return;
            // The list is copied first because RemoveImage removes from group.Images during the
            // loop; the last removal also drops the group from Groups.
            foreach (var image in group.Images.ToList())
            {
                group.RemoveImage(image);
            }
        }

        private void Load()
        {
            // Every stored picture is loaded, with no paging.
            var images = ObjectsContainer.GetObject<IAIProductImageRepository>().GetProductImage()?.ToList() ?? new List<AIProductImage>();
            var barcodes = images.Select(o => o.Barcode).Where(o => !string.IsNullOrEmpty(o)).Distinct().ToArray();
            // The product lookup is skipped when no picture has a barcode.
            var products = barcodes.Length == 0 ? Enumerable.Empty<Product>() : (ObjectsContainer.GetObject<IProductRepository>().GetProducts(barcodes) ?? Enumerable.Empty<Product>());
            // A product counts as known through either its full barcode or its barcode.
            var known = new HashSet<string>(products.SelectMany(p => new[] { p.fullBarcode, p.barcode }).Where(o => !string.IsNullOrEmpty(o)));
            // Groups with an empty barcode are kept as invalid, along with any barcode no product
            // matches.
            Groups = AIProductImageGroup.Build(images, barcode => string.IsNullOrEmpty(barcode) || !known.Contains(barcode));
        }
    }
}
