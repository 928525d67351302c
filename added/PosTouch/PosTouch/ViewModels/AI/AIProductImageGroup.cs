/*
 * Holds one product's learnt pictures for the knowledge view and removes them. A removal first
 * asks the recognition service to delete the picture, and only then updates the local list. The
 * group shares the list of groups it belongs to, so it can remove itself from that list when its
 * last picture goes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PosTouch.ViewModels.AI
{
    /// <summary>
    /// The learnt pictures of one product (ProductKnowledgeView, opened by ProductKnowledgeViewPage):
    /// removing a picture takes it out of the recognition engine (AIRecognitionServiceFactory) and out
    /// of the list; a group left with no picture leaves its list of groups.
    /// </summary>
    public partial class AIProductImageGroup : Bindable
    {
        /// <summary>
        /// This is the list of groups that contains this group, passed in by its creator. It may be
        /// null, in which case an empty group simply stays where it is.
        /// </summary>
        private readonly ObservableCollection<AIProductImageGroup> imageGroups;

        public AIProductImageGroup(ObservableCollection<AIProductImageGroup> groups)
        {
            imageGroups = groups;
            Images = new ObservableCollection<AIProductImageViewModel>();
        }

        public string Barcode { get; set; }

        public string Name { get; set; }

        public ObservableCollection<AIProductImageViewModel> Images { get; set; }

        /// <summary>
        /// Builds a new list of at most the first three pictures on every read.
        /// </summary>
        public List<AIProductImageViewModel> ImagesTake3
        {
            get { return Images.Take(3).ToList(); }
        }

        /// <summary>
        /// Not raised by changes to Images itself, so RemoveImage raises the change for this
        /// property and for ImagesTake3 by hand.
        /// </summary>
        public int ImageCount
        {
            get { return Images.Count; }
        }

        /// <summary>
        /// Only a service reply that reports failure and carries a message stops the removal; that
        /// message is shown to the user. When there is no service, no reply, or a failure with a
        /// blank message, the picture is still removed from the list.
        /// </summary>
        public void RemoveImage(AIProductImageViewModel image)
        {
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            var service = AIRecognitionServiceFactory.Create();
            if (service != null)
            {
                var result = service.AIDelete(new AIProductScanRequestModel { IdentityId = image.IdentityId });
                if (result != null && !result.Result && !string.IsNullOrWhiteSpace(result.Msg))
                {
                    messageController?.Alert(result.Msg);
                    return;
                }
            }
            Images.Remove(image);
            if (ImageCount == 0)
            {
                // Removes this group from the shared list once its last picture is gone.
                imageGroups?.Remove(this);
            }
            RaiseNotifyPropertyChanged("ImageCount");
            RaiseNotifyPropertyChanged("ImagesTake3");
        }
    }
}
