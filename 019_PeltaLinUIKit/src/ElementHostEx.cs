/*
 * Extends the WinForms host for WPF content so that teardown detaches the child and marks the host
 * as gone. After that, keyboard command handling and focus selection do nothing. Dispose sets the
 * elementDisposed flag. ProcessCmdKey and Select check that flag along with Disposing and
 * IsDisposed before calling into the base host, and both also swallow NullReferenceException.
 */
using System;
using System.Linq;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using WinForms = System.Windows.Forms;
using System.Windows;

namespace PeltaLin.UIKit
{
    public class ElementHostEx : ElementHost
    {
        /// <summary>
        /// Dispose sets this before base.Dispose runs, so the guards in ProcessCmdKey and Select
        /// already hold while the base teardown is in progress.
        /// </summary>
        bool elementDisposed = false;
        
        /// <summary>
        /// All teardown runs through PeltalinApplication.Invoke. Exceptions are caught and only
        /// written to the console, so a failure partway leaves later steps undone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            PeltalinApplication.Invoke(() =>
                {
                    try
                    {
                        //释放前记得取消SizeChanged事件，否则释放完成后还是会调用
                        FrameworkElement frameworkElement = this.Child as FrameworkElement;
                        if (frameworkElement != null)
                        {
                            // The handler is bound by method name to this instance. Removal only
                            // detaches a subscription with the same target and method, so the
                            // delegate has to be built against this exact host.
                            SizeChangedEventHandler eh = (SizeChangedEventHandler)Delegate.CreateDelegate(
                                                    typeof(SizeChangedEventHandler), this,
                                                    "childFrameworkElement_SizeChanged");

                            frameworkElement.SizeChanged -= eh;
                        }
                        var parent = this.Parent;
                        if (parent != null)
                        {
                            parent.PerformLayout(); //解决Dispose之后无法访问问题
                        }
                        this.PropertyMap.Clear();
                        // Clearing Child before base.Dispose detaches the hosted element first.
                        // The Select guard further down also returns early when Child is null.
                        this.Child = null;
                        elementDisposed = true;
                        base.Dispose(disposing);
                        this.Parent = null;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                    }
                });

            
        }

        protected override bool ProcessCmdKey(ref WinForms.Message msg, WinForms.Keys keyData)
        {
            //修复关闭窗口时 ChildKeyboardInputSink ExecuteCommand 空引用异常
            try
            {
                // Returning false reports the key as not handled here, so no command reaches the
                // torn-down child.
                if ((this.Disposing == true) || (this.IsDisposed == true) || elementDisposed == true)
                    return false;
                return base.ProcessCmdKey(ref msg, keyData);
            }
            catch (NullReferenceException)
            {
                return false;
            }
        }
        protected override void Select(bool directed, bool forward)
        {
            try
            {
                if ((this.Disposing == true) || (this.IsDisposed == true) || elementDisposed == true)
                    return;
                if (this.Child == null)
                {
                    return;
                }
                base.Select(directed, forward);
            }
            catch (NullReferenceException e)
            {
                Console.WriteLine(e.ToString());
            }
            
        }
    }
}
