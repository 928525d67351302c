/*
 * Code-behind for the plan-print view. When the control first loads, it takes its
 * PlanPrintViewModel from DataContext and subscribes to scale change events on a background
 * thread, and it removes that subscription when the control unloads. Stable scale readings for
 * weighted products are converted to the view model's weight unit and written to ViewModel.Weight
 * on the UI thread. The on-screen numeric keypad fills the quantity box by simulating keystrokes:
 * digits and clear move focus to txtQuanaity first, and backspace acts on whatever element already
 * has focus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Util;
using PosTouch;

namespace PeltaLin.LabelPriceTagModule.Views
{
    /// <summary> 计划打印 </summary>
    public partial class PlanPrintView : UserControl
    {
        /// <summary>
        /// Simulated input goes to the element that holds keyboard focus, so callers must set focus
        /// before typing.
        /// </summary>
        private IKeyboardSimulator _keyboardSimulator = new KeyboardSimulator();
        private PlanPrintViewModel ViewModel
        {
            get;
            set;
        }
        public PlanPrintView()
        {
            InitializeComponent();
            this.ExecuteOneTimeTaskOnControlLoaded(()=>
            {
                // ViewModel stays null if DataContext is not a PlanPrintViewModel, and
                // WeightChanged then ignores every reading.
                ViewModel = DataContext as PlanPrintViewModel;
                var handler = new ElectrionicScaleModuleChangeEvent();
                // Readings arrive on a background thread, so WeightChanged must marshal its write
                // back to the UI thread.
                handler.AddEventHandler(WeightChanged, ThreadOption.BackgroundThread, false, null);
                // The unsubscribe is registered inside the load callback so it pairs with this
                // exact handler instance.
                this.ExecuteOneTimeTaskOnControlUnloaded(() =>
                {
                    handler.RemoveEventHandler(WeightChanged);
                });
            });

        }

        /// <summary>
        /// Filters scale readings down to stable ones for weighted products and pushes only changed
        /// values to the view model.
        /// </summary>
        private void WeightChanged(ElectrionicScaleModuleChangeArgs scaleModuleChangeArgs)
        {
            if (ViewModel == null)
            {
                return;
            }
            // Unstable readings are dropped, so the displayed weight changes only when the scale
            // settles.
            if (scaleModuleChangeArgs == null || !scaleModuleChangeArgs.IsStable)//称插件，去值稳定时
            {
                return;
            }

            if (ViewModel.IsWeightProduct)
            {
                // The reading is converted into the view model's unit before the comparison, so
                // both sides are in the same unit.
                decimal stableWeight = ConversionHelper.GetConversionQty(scaleModuleChangeArgs.Weight, ViewModel.WeightUnitName);
                // Comparing here skips queuing UI work when the settled value has not changed;
                // only the assignment runs on the UI thread.
                if (ViewModel.Weight != stableWeight)
                {
                    PeltalinApplication.BeginInvoke(() =>
                     {
                         ViewModel.Weight = stableWeight;
                     });
                }
            }
        }

        /// <summary>
        /// Maps the keypad button's lowercased CommandParameter to simulated input; parameters
        /// other than digits, "back" and "clear" do nothing.
        /// </summary>
        private void NumericKeyboard_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as System.Windows.Controls.Primitives.ButtonBase;
            if (button == null)
            {
                return;
            }
            string temp = button.CommandParameter.ToString().ToLower();
            switch (temp)
            {
                case "0":
                case "1":
                case "2":
                case "3":
                case "4":
                case "5":
                case "6":
                case "7":
                case "8":
                case "9":

                    // Focus must land on the quantity box first because TextEntry types into
                    // whichever element is focused.
                    if (!this.txtQuanaity.IsFocused)
                    {
                        this.txtQuanaity.Focus();
                    }
                    _keyboardSimulator.TextEntry(temp);
                    break;
                case "back":
                    // No refocus here, so backspace edits whatever element currently has focus.
                    _keyboardSimulator.KeyPress(VirtualKeyCode.BACK);
                    break;
                case "clear":
                    if (!this.txtQuanaity.IsFocused)
                    {
                        this.txtQuanaity.Focus();
                    }
                    KeyboardUtility.SendClear();
                    break;
            }
        }

    }
}
