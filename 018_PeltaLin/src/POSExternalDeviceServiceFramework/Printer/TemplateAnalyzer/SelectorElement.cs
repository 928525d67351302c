/*
 * Named branch of a polymorphic list. ItemListElement builds this branch's whole-row children
 * instead of its own when an item reports this Name as its selector.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class SelectorElement : ElementListBase, IWholeRowElement
    {
        private string name;
        public SelectorElement(string name) {
            this.name = name;
        }
        public string Name {
            get { return name; }
        }
        protected override bool AllowItem(ElementBase item) {
            return item is IWholeRowElement;
        }
        protected override void OnBuild(TemplateBuildArgs args) {
            foreach (var element in Children) {
                element.Build(args);
            }
        }
    }
}
