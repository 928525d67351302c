/*
 * Wraps one learned image as a list item that can delete itself through its owning group. The
 * constructor copies the knowledge model's fields and stores the group. RemoveCommand forwards to
 * that group's RemoveImage after a confirmation.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.AIModule.ViewModels
{
    public class AIProductImageViewModel : AIProductKnowledgeModel
    {
        private AIProductImageGroup AIProductImageGroup;
        private IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
        public AIProductImageViewModel(AIProductKnowledgeModel img, AIProductImageGroup group)
        {
            Barcode = img.Barcode;
            IdentityId = img.IdentityId;
            ImageBuffer = img.ImageBuffer;
            Id = img.Id;
            CreatedDate = img.CreatedDate;
            Name = img.Name;
            AIProductImageGroup = group;
        }
        public IViewCommand RemoveCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Nothing happens when deletion is not allowed or the user does not answer OK;
                    // the confirmation dialog is only shown when IsAllowDel is true.
                    if (!IsAllowDel || messageController.OKCancel("是否删除该图片".Localize("PeltaLin.AIModule"), "提示".Localize("PeltaLin.AIModule"), "确定".Localize("PeltaLin.AIModule"), "取消".Localize("PeltaLin.AIModule")) != MessageBoxResult.OK)
                    {
                        return;
                    }
                    this.AIProductImageGroup.RemoveImage(this);
                });
            }
        }

        public bool IsAllowDel
        {
            get
            {
                // Deletion is blocked only when the manage version is 2 and store study is off;
                // any other version allows it.
                return AIProductKnowledgeServices.Current.AIManageVersion != 2 || AIProductKnowledgeServices.Current.AIStoreStudy;
            }
        }
    }
}
