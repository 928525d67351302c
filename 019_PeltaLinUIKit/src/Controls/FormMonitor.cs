/*
 * Tracks which open Windows Forms form that passes an optional filter is active, and reports each
 * change through a virtual hook and an event. It alternates weak subscriptions. While a form is
 * active, only that form's Deactivate is watched. After a deactivation, every form's Activated is
 * watched until one fires. Deactivation also runs a callback for a paired monitor, and entering a
 * modal loop triggers a deferred recheck.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PeltaLin.UIKit.Controls
{
    internal class FormMonitor
    {
        /// <summary>
        /// Null lets every open form through.
        /// </summary>
        private readonly Predicate<Form> _formFilter;

        public FormMonitor(Predicate<Form> formFilter = null)
        {
            _formFilter = formFilter;
            InitializeActivation();
            Application.EnterThreadModal += ApplicationEnterThreadModal;
        }

        public Form LastActiveForm { get; private set; }

        public event EventHandler<ActiveFormChangedEventArgs> ActiveFormChanged;
        internal Action OnFormDeactivatedCallback { get; set; }

        /// <summary>
        /// Moves to the waiting state: each filtered form drops Deactivate and holds one Activated
        /// handler, removed first so repeated calls never stack duplicates. LastActiveForm is kept.
        /// </summary>
        internal void OnFormDeactivated()
        {
            var forms = GetAvailableForms();
            foreach (var form in forms)
            {
                WeakEventManager<Form, EventArgs>.RemoveHandler(form, nameof(Form.Deactivate), FormDeactivatedHandler);
                WeakEventManager<Form, EventArgs>.RemoveHandler(form, nameof(Form.Activated), FormActivatedHandler);
                WeakEventManager<Form, EventArgs>.AddHandler(form, nameof(Form.Activated), FormActivatedHandler);
            }
        }

        private void InitializeActivation()
        {
            var forms = GetAvailableForms();
            // If the active form is rejected by the filter, no filtered form matches and mainForm
            // stays null.
            var mainForm = forms.FirstOrDefault(o => Form.ActiveForm == o);

            if (mainForm == null)
            {
                foreach (var frm in forms)
                {
                    WeakEventManager<Form, EventArgs>.RemoveHandler(frm, nameof(Form.Activated), FormActivatedHandler);
                    WeakEventManager<Form, EventArgs>.AddHandler(frm, nameof(Form.Activated), FormActivatedHandler);
                }
            }
            else
            {
                WeakEventManager<Form, EventArgs>.RemoveHandler(mainForm, nameof(Form.Deactivate), FormDeactivatedHandler);
                WeakEventManager<Form, EventArgs>.AddHandler(mainForm, nameof(Form.Deactivate), FormDeactivatedHandler);
                UpdateActiveForm(mainForm);
            }
        }

        /// <summary>
        /// Swaps this form from Activated to Deactivate; the other forms keep their Activated
        /// handler until the next deactivation resets them.
        /// </summary>
        private void FormActivatedHandler(object sender, EventArgs e)
        {
            var form = (Form)sender;
            WeakEventManager<Form, EventArgs>.RemoveHandler(form, nameof(Form.Activated), FormActivatedHandler);
            WeakEventManager<Form, EventArgs>.RemoveHandler(form, nameof(Form.Deactivate), FormDeactivatedHandler);
            WeakEventManager<Form, EventArgs>.AddHandler(form, nameof(Form.Deactivate), FormDeactivatedHandler);
            UpdateActiveForm(form);
        }

        /// <summary>
        /// Local subscriptions are reset before the callback runs.
        /// </summary>
        private void FormDeactivatedHandler(object sender, EventArgs e)
        {
            OnFormDeactivated();
            OnFormDeactivatedCallback?.Invoke();
        }

        private void UpdateActiveForm(Form form)
        {
            // Example: A is active, then deactivated, then activated again. No event is raised,
            // because LastActiveForm is still A.
            if (!Equals(form, LastActiveForm))
            {
                try
                {
                    RaiseActiveFormChanged(LastActiveForm, form);
                }
                finally
                {
                    // Runs in finally so the new form is recorded even if a subscriber throws.
                    LastActiveForm = form;
                }
            }
        }

        private IEnumerable<Form> GetAvailableForms()
        {
            // ToList fixes the set of forms before handlers are changed on it.
            return Application.OpenForms.OfType<Form>()
                .Where(FilterForm)
                .ToList();
        }

        private bool FilterForm(Form form)
        {
            return _formFilter == null || _formFilter(form);
        }

        private void ApplicationEnterThreadModal(object sender, EventArgs e)
        {
            // The active form is read later, at background priority, not during the notification
            // itself.
            PeltalinApplication.BeginInvoke(() =>
                                    {
                                        var forms = GetAvailableForms();
                                        var mainForm = forms.FirstOrDefault(o => Form.ActiveForm == o);

                                        if (mainForm != null)
                                        {
                                            // Reuses the activation path with the form as sender;
                                            // the handler ignores the null event args.
                                            FormActivatedHandler(mainForm, null);
                                        }
                                    }, DispatcherPriority.Background);
        }

        private void RaiseActiveFormChanged(Form oldForm, Form newForm)
        {
            OnActiveFormChanged(oldForm, newForm);
            ActiveFormChanged?.Invoke(this, new ActiveFormChangedEventArgs(oldForm, newForm));
        }

        protected virtual void OnActiveFormChanged(Form oldForm, Form newForm)
        {
        }
    }

    /// <summary>
    /// Describes one reported change; OldForm is null on the first report.
    /// </summary>
    public class ActiveFormChangedEventArgs : EventArgs
    {
        public Form OldForm { get; private set; }
        public Form NewForm { get; private set; }

        public ActiveFormChangedEventArgs(Form oldForm, Form newForm)
        {
            OldForm = oldForm;
            NewForm = newForm;
        }
    }
}
