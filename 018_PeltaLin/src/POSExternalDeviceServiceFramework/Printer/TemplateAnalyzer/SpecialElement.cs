/*
 * Placeholder and image containers, each typed by an enum and carrying its own attribute list.
 * Neither overrides OnBuild, so building one just builds its children in order through the base
 * container.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class PlaceholderElement : ElementListBase, IAllowAttributeElement
    {
        private PlaceholderType type;
        private TemplateAttributeList attributeList=new TemplateAttributeList();
        public PlaceholderElement(PlaceholderType type) {
            this.type = type;
        }

        public PlaceholderType Type {
            get { return type; }
        }

        public TemplateAttributeList AttributeList {
            get { return attributeList; }
        }

        /// <summary>
        /// Only text and field children are accepted. Subclasses of those two types pass the check
        /// as well.
        /// </summary>
        protected override bool AllowItem(ElementBase item) {
            return item is TextElement||item is FieldElement;
        }
    }

    public class ImageElement : ElementListBase, IAllowAttributeElement
    {
        private ImageType type;
        public ImageElement(ImageType type) {
            this.type = type;
            attributeList = new TemplateAttributeList();
        }
        public ImageType Type {
            get { return type; }
        }

        protected override bool AllowItem(ElementBase item) {
            return item is TextElement || item is FieldElement;
        }

        public TemplateAttributeList AttributeList {
            get { return attributeList; }
        }
        private TemplateAttributeList attributeList;
    }
}
