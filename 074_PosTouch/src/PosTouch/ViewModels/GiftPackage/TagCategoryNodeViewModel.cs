/*
 * Wraps product tags as selector nodes that are not categories. Each node is named after its tag
 * and keeps the ProductTag in the internal tag field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.GiftPackage
{
    public class TagCategoryNodeViewModel : GiftPlatterNodeViewModel
    {
        internal ProductTag tag;

        public TagCategoryNodeViewModel(GiftPlatterSelectorViewModel parentViewModel, ProductTag tag)
            : base(tag.name, parentViewModel)
        {
            this.tag = tag;
        }

        public override bool IsCategory
        {
            get { return false; }
        }

        public static List<TagCategoryNodeViewModel> GetTagCategories(GiftPlatterSelectorViewModel parentViewModel, int offsetSize, int pageSize, out int recordCount)
        {
            // Resolves the tag mapping repository from ObjectsContainer. It then requests one page
            // of tags for the fixed code "10007", passing offsetSize and pageSize straight
            // through. recordCount is whatever the repository reports.
            IProductTagMappingRepository productTagMappingRepository = ObjectsContainer.GetObject<IProductTagMappingRepository>(false);

            // The initializer also sets SelectorViewModel to the parent on each node after
            // construction.
            List<TagCategoryNodeViewModel> result = (productTagMappingRepository.GetProductTag("10007", offsetSize, pageSize, out recordCount)).Select(o => new TagCategoryNodeViewModel(parentViewModel, o) { SelectorViewModel = parentViewModel }).ToList();

            return result;
        }
    }
}
