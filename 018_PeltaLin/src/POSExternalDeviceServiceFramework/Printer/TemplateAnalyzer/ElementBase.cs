/*
 * Abstract base of every node in the print-template tree. Build wraps each element's work in
 * PushCurrentElement and PopCurrentElement on the shared TemplateBuildArgs. It runs the subclass's
 * OnBuild and then EndBuild only when BeforeBuild returns true. Container subclasses recurse by
 * calling Build on their children.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 元素基类
    /// </summary>
    public abstract class ElementBase
    {
        /// <summary>
        /// 当前元素的父辈
        /// </summary>
        public ElementListBase Parent {
            get { return parent; }
            internal set { parent = value; }
        }
        /// <summary>
        /// 执行构建此元素对象的操作
        /// </summary>
        /// <param name="args"></param>
        public void Build(TemplateBuildArgs args) {
            args.PushCurrentElement(this);
            bool build = args.BeforeBuild();
            if (build) {
                OnBuild(args);
                args.EndBuild();
            }
            // The pop runs whether or not the element was built, so every push gets its matching
            // pop.
            args.PopCurrentElement(this);
        }
        /// <summary>
        /// 子类实现构建对象的具体操作
        /// </summary>
        /// <param name="args">构建参数</param>
        protected abstract void OnBuild(TemplateBuildArgs args);

        private ElementListBase parent;
        private int index;
        private int lastIndex;
    }
}
