/*
 * Wraps one WinForms form of type TForm behind IWindowService so it can be registered by id in
 * WindowServiceManager and then shown, activated, hidden or closed through that id. The form is
 * created in the constructor and held either strongly or through a weak reference. Every operation
 * first calls GetForm, which yields null once the form is collected, disposing or disposed; the
 * operation then does nothing or returns null, None or false. Create and GetCurrent tie
 * construction to registration in the shared manager.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace PeltaLin.Core
{
    public class FormService<TForm> : IWindowService where TForm : Form, new()
    {
        /// <summary>
        /// Used only when the form is not kept live. The form may then be collected once nothing
        /// else references it, after which every operation becomes a no-op.
        /// </summary>
        WeakReference windowReference;
        /// <summary>
        /// Strong reference, set only when isKeepLive is true. While it is non-null, GetForm
        /// ignores windowReference, which stays null in that case.
        /// </summary>
        TForm keepLiveForm;

        object formId;

        /// <summary>
        /// The form is built immediately, so the TForm constructor runs here on the calling thread.
        /// </summary>
        public FormService(object id, bool isKeepLive = false)
        {
            TForm form = new TForm();
            if (isKeepLive)
            {
                keepLiveForm = form;
            }
            else
            {
                windowReference = new WeakReference(form);
            }

            formId = id;
        }

        /// <summary>
        /// Constructs the service and adds it to the manager in one step; registering also drops
        /// services whose forms are no longer alive.
        /// </summary>
        public static FormService<TForm> Create(object id, bool isKeepLive = false)
        {
            FormService<TForm> formService = new FormService<TForm>(id, isKeepLive);
            WindowServiceManager.Current.SetWindowService(formService);
            return formService;
        }

        public static FormService<TForm> GetCurrent(object id, bool autoCreate = false, bool isKeepLive = false)
        {
            // The cast yields null when the service registered under this id is of a different
            // type. In that case, if autoCreate is set, a new service is created and registered.
            var current = WindowServiceManager.Current.GetWindowService(id) as FormService<TForm>;
            if (current == null && autoCreate)
            {
                return Create(id, isKeepLive);
            }
            return current;
        }

        public object GetWindowId()
        {
            return formId;
        }

        public TForm GetForm()
        {
            // A kept-live form is returned only while it is not disposing or disposed. Weakly held
            // forms are checked for disposal below.
            if (keepLiveForm != null)
                return (keepLiveForm.IsDisposed || keepLiveForm.Disposing) ? null : keepLiveForm;

            var form = windowReference.Target as TForm;
            if (form != null && (form.IsDisposed || form.Disposing))
            {
                // form 状态不可用了
                form = null;
            }
            return form;
        }

        /// <summary>
        /// Makes a WPF window owned by this form by assigning the form's Win32 handle through
        /// WindowInteropHelper, because WPF's Window.Owner only accepts another WPF Window.
        /// </summary>
        public void SetOwned(Window child)
        {
            if (child == null)
                return;
            TForm form = GetForm();
            if (form == null)
            {
                return;
            }
            System.Windows.Interop.WindowInteropHelper wndHelper = new System.Windows.Interop.WindowInteropHelper(child);
            wndHelper.Owner = form.Handle;
        }

        /// <summary>
        /// Looks the owner up by id; if no alive service is registered under it, the form is shown
        /// without an owner.
        /// </summary>
        public void Show(object ownerId)
        {
            IWindowService ownerService = WindowServiceManager.Current.GetWindowService(ownerId);
            Show(ownerService);
        }

        public void Show(IWindowService owner)
        {
            TForm form = GetForm();
            if (form == null)
                return;
            IWin32Window windowOwner = null;
            if (owner != null)
            {
                windowOwner = owner.GetWin32Window();
            }

            form.Show(windowOwner);
        }


        public void ShowInMainWindow(IWindowService owner)
        {
            TForm form = GetForm();
            if (form == null)
                return;
            IWin32Window windowOwner = null;
            if (owner != null)
            {
                windowOwner = owner.GetWin32Window();
            }
            // Positioning is applied before Show so it takes effect when the form first appears.
            form.WindowStartupLocationWithMainWindow();
            form.Show(windowOwner);
        }

        public void ShowInPrimyScreenCenter(IWindowService owner)
        {
            TForm form = GetForm();
            if (form == null)
                return;
            IWin32Window windowOwner = null;
            if (owner != null)
            {
                windowOwner = owner.GetWin32Window();
            }
        }
        //显示引导界面必须用模式窗口，不然不挡在前端显示
        public DialogResult ShowDialog(object ownerId)
        {
            IWindowService ownerService = WindowServiceManager.Current.GetWindowService(ownerId);
            return ShowDialog(ownerService);
        }

        public DialogResult ShowDialog(IWindowService owner)
        {
            TForm form = GetForm();
            if (form == null)
                return DialogResult.None;
            IWin32Window windowOwner = null;
            if (owner != null)
            {
                windowOwner = owner.GetWin32Window();
            }

            return form.ShowDialog(windowOwner);
        }

        /// <summary>
        /// Any exception from GetForm or Activate is swallowed and reported as false, the same
        /// result as a missing form.
        /// </summary>
        public bool Activate()
        {
            try
            {
                TForm form = GetForm();
                if (form == null)
                    return false;
                form.Activate();
                return true;
            }
            catch 
            {
                return false;
            }
           
        }

        public void Close()
        {
            TForm form = GetForm();
            if (form == null)
                return;
            form.Close();
        }

        public void Hide()
        {
            TForm form = GetForm();
            if (form == null)
                return;
            form.Hide();
        }

        /// <summary>
        /// The form itself implements IWin32Window, so it is returned directly for use as the owner
        /// argument of Show or ShowDialog.
        /// </summary>
        public IWin32Window GetWin32Window()
        {
            TForm form = GetForm();
            if (form == null)
                return null;
            return form;
        }

        public bool IsAlive
        {
            get
            {
                // For a kept-live form this is true as long as the form is not disposed.
                return GetForm() != null;
            }
        }
    }
}
