/*
 * Wraps an existing AI product image by copying its identity, barcode, name, date and image bytes,
 * and keeps the owning group so the image can remove itself from it.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PosTouch.Views;


namespace PosTouch.ViewModels.AI
{
    public class AIProductImageViewModel : AIProductImage
    {
        private AIProductImageGroup AIProductImageGroup;

        public AIProductImageViewModel(AIProductImage img,AIProductImageGroup group) {

            this.Barcode = img.Barcode;
            this.IdentityId = img.IdentityId;
            this.ImageBuffer = img.ImageBuffer;
            this.Id = img.Id;
            this.CreatedDate = img.CreatedDate;
            this.Name = img.Name;
            AIProductImageGroup = group;
         }

        /// <summary>
        /// Each read builds a new command; running it passes this wrapper, not the original image,
        /// to the group's RemoveImage.
        /// </summary>
        public IViewCommand RemoveCommand {
            get {
                return new ActionCommand((obj) => {
                    AIProductImageGroup.RemoveImage(this);
                });
            }
        }
    }
}
