using System.Collections.Generic;
using System.Linq;
using PeltaLin.AIModule.Views;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;

using System.Windows;
using System.Windows.Media.Imaging;

namespace PeltaLin.AIModule.ViewModels
{
    /// <summary>
    /// One captured photo awaiting linking; Uid identifies it within the manager's
    /// SelectAIProductBitmapImages.
    /// </summary>
    public class CameraImageViewModel
    {
        /// <summary>
        /// The fresh ai manage view model
        /// </summary>
        private FreshAIManageViewModel _freshAIManageViewModel;
        /// <summary>
        /// Initializes a new instance of the <see cref="CameraImageViewModel" /> class.
        /// </summary>
        /// <param name="freshAIManageViewModel">The fresh ai manage view model.</param>
        public CameraImageViewModel(FreshAIManageViewModel freshAIManageViewModel)
        {
            this._freshAIManageViewModel = freshAIManageViewModel;
        }

        /// <summary>
        /// Gets or sets the uid.
        /// </summary>
        /// <value>
        /// The uid.
        /// </value>
        public long Uid { get; set; }
        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        public BitmapImage Image { get; set; }
        /// <summary>
        /// Gets or sets the score.
        /// </summary>
        /// <value>
        /// The score.
        /// </value>
        public float Score { get; set; }
        /// <summary>
        /// Gets or sets the ai product name.
        /// </summary>
        /// <value>
        /// The ai product name.
        /// </value>
        public string AIScanProductName { get; set; }

        /// <summary>
        /// Gets or sets the image buffer.
        /// </summary>
        /// <value>
        /// The image buffer.
        /// </value>
        public byte[] imageBuffer { get; set; }
        /// <summary>
        /// Gets the remove command.
        /// </summary>
        /// <value>
        /// The remove command.
        /// </value>
        public IViewCommand RemoveCommand
        {
            // Each get returns a new command bound to this instance's Uid.
            get
            {
                return new ActionCommand((obj) =>
                {
                    try
                    {
                        if (_freshAIManageViewModel != null)
                        {
                            //删除已选择的图片
                            if (_freshAIManageViewModel.SelectAIProductBitmapImages?.Count > 0)
                            {
                                // Removal goes by Uid and never by reference, so only the first
                                // entry carrying this Uid is removed.
                                var image = _freshAIManageViewModel.SelectAIProductBitmapImages.FirstOrDefault(t => t.Uid == this.Uid);
                                if (image != null)
                                {
                                    _freshAIManageViewModel.SelectAIProductBitmapImages.Remove(image);
                                    // Keeps TotalCount in step with the collection after removal.
                                    _freshAIManageViewModel.TotalCount = _freshAIManageViewModel.SelectAIProductBitmapImages?.Count ?? 0;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                });
            }
        }
    }
}
