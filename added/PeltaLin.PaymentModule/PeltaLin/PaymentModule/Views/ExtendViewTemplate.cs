using System;
using System.Windows;
using PeltaLin.Core;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// A layout a plug-in puts in place of a view's own (held in no part; named by
    /// SelectCreditPaymentConsumerPage). Like the selected-payment list's customisation
    /// (ISelectedPaymentListViewCustomable), a plug-in maps an ExtendViewTemplate&lt;TView&gt; in the
    /// InstanceFactory; with none mapped the view keeps its own layout.
    /// </summary>
    public abstract class ExtendViewTemplate
    {
        public static ExtendViewTemplate GetExtendViewTemplate<TView>() where TView : FrameworkElement
        {
            return InstanceFactory.Current.GetInstance<ExtendViewTemplate<TView>>(null, true);
        }

        /// <summary>Loads the layout into the view; the layout asks the view's data by key through lookupProperty.</summary>
        public abstract void LoadTemplate(FrameworkElement view, Func<string, object> lookupProperty);
    }

    /// <summary>The template of one view type (what a plug-in maps).</summary>
    public abstract class ExtendViewTemplate<TView> : ExtendViewTemplate where TView : FrameworkElement
    {
    }
}
