/*
 * Holds the learned images of one barcode for a learn list. It removes single images from the
 * recognition service and from the screen. Each group keeps a reference to the collection that
 * contains it, so RemoveImage can drop the group itself once its last image is gone. The view
 * reads the computed preview and count properties, which RemoveImage refreshes with explicit
 * change notifications.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.AIModule.ViewModels
{
    public class AIProductImageGroup : Bindable
    {
        /// <summary>
        /// The collection this group belongs to, passed in by whoever builds the groups;
        /// RemoveImage removes this group from it when Images becomes empty.
        /// </summary>
        private ObservableCollection<AIProductImageGroup> imageGroups;
        private IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
        public AIProductImageGroup(ObservableCollection<AIProductImageGroup> groups)
        {
            this.imageGroups = groups;
        }
        public string Barcode { get; set; }
        public string Name { get; set; }
        public ObservableCollection<AIProductKnowledgeModel> Images { get; set; }
        /// <summary>
        /// Both values are computed on each read, and ImagesTake3 builds a new list every time, so
        /// RemoveImage raises their change notifications by hand after editing Images.
        /// </summary>
        public List<AIProductKnowledgeModel> ImagesTake3 => Images.Take(3).ToList();        public int ImageCount => Images.Count;
        public void RemoveImage(AIProductKnowledgeModel image)
        {
            var loadingKey = messageController.LoadingView("系统正在移除学习历史，请稍后...".Localize("PeltaLin.AIModule"));
            var currentproducted = new AIProductScanRequestModel();
            currentproducted.IdentityId = image.IdentityId;
            var deleteResutl = AIRecognitionServiceFactory.Create().AIDelete(currentproducted);
            // A failed delete that carries a message closes the loading view before the alert is
            // shown, and clearing the key stops the close below from running a second time.
            if (!deleteResutl.Result && !string.IsNullOrWhiteSpace(deleteResutl.Msg))
            {
                messageController.CloseLoadingView(loadingKey);
                loadingKey = string.Empty;
                messageController.Alert(deleteResutl.Msg);
            }

            if (!string.IsNullOrWhiteSpace(loadingKey))
            {
                messageController.CloseLoadingView(loadingKey);
            }
            Images.Remove(image);
            // A group with no images left is taken out of the shared collection, so it disappears
            // from the list.
            if (ImageCount == 0)
            {
                imageGroups.Remove(this);
            }
            var desc = $"ai study page delete barcode:{image.IdentityId}";
            ObjectsContainer.GetObject<ILogServices>().AddAIScanOperate(AIScanEmun.StudyPageDelete, AIScanOperateEmun.StudyDeleteProduct, 0, desc, null);
            RaiseNotifyPropertyChanged("ImageCount");
            RaiseNotifyPropertyChanged("ImagesTake3");
        }
        public IViewCommand ShowDetailsCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The detail window gets this group itself, so removals made there act on the
                    // same Images collection.
                    var inactiveWindow = new Views.LearnViews.LearnDetailWindow(this);
                    inactiveWindow.ShowDialog();
                });
            }
        }
    }
}
