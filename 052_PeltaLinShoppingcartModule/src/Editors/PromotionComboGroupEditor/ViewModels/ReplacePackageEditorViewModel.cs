/*
 * Builds the state for replacing products in a package by reusing the package editor's own groups,
 * and sends the confirmed result back to that editor. At construction, InitReplaceItems is called
 * on each group and the groups are kept as a list. When the user confirms, each group applies its
 * own state first. The products of all groups are then passed together to RefreshItemInventory.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels
{
    public class ReplacePackageEditorViewModel : Bindable
    {
        private readonly PackageEditorViewModel packageEditorViewModel;

        private IEnumerable<PackageGroupProductSelectorViewModel> groups;

        public ReplacePackageEditorViewModel(PackageEditorViewModel packageEditorViewModel)
        {
            this.packageEditorViewModel = packageEditorViewModel;

            InitializeGroups();
        }

        public IEnumerable<PackageGroupProductSelectorViewModel> Groups
        {
            get { return groups; }
            set
            {
                groups = value;
                RaiseNotifyPropertyChanged("Groups");
            }
        }

        public void OnConfirm()
        {
            foreach (var group in this.groups)
            {
                group.OnConfirm();
            }

            // This runs after every group's OnConfirm, so the inventory refresh receives the
            // products as they stand after confirmation.
            packageEditorViewModel.RefreshItemInventory(groups.SelectMany(group => group.Products));
        }

        private void InitializeGroups()
        {
            // ToList runs the Select once, so InitReplaceItems is called once per group when the
            // view model is built, not again each time Groups is enumerated.
            this.groups = packageEditorViewModel.Groups
                .Select(group =>
                {
                    group.InitReplaceItems();
                    return group;
                })
                .ToList();
        }
    }
}
