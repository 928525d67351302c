/*
 * A user control that shows electronic scale readings through ElectronicScalePanelViewModel, plus
 * a value converter for weight unit names. The constructor creates the view model, makes it the
 * DataContext and subscribes OnWeightChanged to the scale module change event on a background
 * thread. Once the control is loaded, two hotkeys are routed to view model actions. Each scale
 * change goes to the view model first. When it carries a result, the change is also re-raised as a
 * bubbling WeightChanged routed event on the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using PeltaLin.ScaleManageModule.ViewModels;
using PeltaLin.Core;
using PeltaLin.UIKit.Util;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales;
using System.Windows.Data;
using System.Globalization;
using PeltaLin.UIKit.ShortcutKey;
using PeltaLin.UIKit;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ScaleManageModule.Views
{
    /// <summary>
    /// ElectronicScalePanel1.xaml 的交互逻辑
    /// </summary>
    public partial class ElectronicScalePanel1 : UserControl
    {
        /// <summary>
        /// Bubble routing lets any ancestor element of this control handle WeightChanged without
        /// holding a reference to the panel.
        /// </summary>
        public static readonly RoutedEvent WeightChangedEvent = EventManager.RegisterRoutedEvent("WeightChanged",
                                                                                   RoutingStrategy.Bubble,
                                                                                   typeof(RoutedEventHandler), 
                                                                                   typeof(ElectronicScalePanel1));
        public event RoutedEventHandler WeightChanged
        {
            add => AddHandler(WeightChangedEvent, value);
            remove => RemoveHandler(WeightChangedEvent, value);
        }

        /// <summary>
        /// Every incoming reading and both hotkey actions go through this instance.
        /// </summary>
        private ElectronicScalePanelViewModel viewModel;

        public ElectronicScalePanel1()
        {
            InitializeComponent();
            // GetWindowHandle returns a nullable value, so when no handle is available the view
            // model receives the default value of its type.
            this.DataContext = viewModel = new ElectronicScalePanelViewModel(this.GetWindowHandle().GetValueOrDefault());
            var scaleChangeEvent = new ElectrionicScaleModuleChangeEvent();
            // The handler is invoked on a background thread, so OnWeightChanged must not touch UI
            // elements directly.
            scaleChangeEvent.AddEventHandler(OnWeightChanged, ThreadOption.BackgroundThread, false, null);

            this.Loaded += ElectronicScalePanel1_Loaded;
        }

        /// <summary>
        /// Hotkeys are added on Loaded, and each one is bound to a method that only forwards to the
        /// view model.
        /// </summary>
        private void ElectronicScalePanel1_Loaded(object sender, RoutedEventArgs e)
        {
            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.RestWeight, OnRestWeight));
            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.SetNetWeight, OnSetNetWeight));
        }

        private void OnSetNetWeight()
        {
            viewModel.SetNetWeight();
        }

        private void OnRestWeight()
        {
            viewModel.RestWeight();
        }

        private void OnWeightChanged(ElectrionicScaleModuleChangeArgs args)
        {
            var result = args.ElectronicScaleResult;
            // The view model gets every change, including those whose ElectronicScaleResult is
            // null. A null result only skips raising the routed event.
            viewModel.SetResult(args);

            if (result != null)
            {
                // RaiseEvent has to run on the UI thread. BeginInvoke queues it there without
                // blocking the scale's background thread.
                this.Dispatcher.BeginInvoke(() =>
                {
                    this.RaiseEvent(new ElectronicScaleWeightArgs()
                    {
                        RoutedEvent = WeightChangedEvent,
                        IsNetWeight = result.IsNetWeight,
                        IsStable = result.IsStable,
                        TotalWeight = result.Weight,
                        Weight = result.Weight,
                    });
                });
            }
        }
    }

    /// <summary>
    /// Convert chooses a mapping from the binding's ConverterParameter.
    /// </summary>
    public class WeightUnitConverter : IValueConverter
    {
        private string ConvertToShortUintName(string unit)
        {
            var convertedValue = unit;
            // Any null unit matches no case and is returned as null. For example, "千克" becomes
            // "kg", "500g" becomes "斤", and an input already equal to "kg" is returned unchanged.
            switch (unit?.ToLower())
            {
                case "千克":
                    convertedValue = "kg";
                    break;
                case "500g":
                    convertedValue = "斤";
                    break;
                case "50g":
                    convertedValue = "两";
                    break;
                case "克":
                    convertedValue = "g";
                    break;
            }
            return convertedValue;
        }

        /// <summary>
        /// The match is case-sensitive, so "kg" becomes "千克" but "KG" is returned as is. Unmatched
        /// input, including null, is returned as it came in.
        /// </summary>
        private string ConvertToShortZhcnName(string unit)
        {
            var convertedValue = unit;
            switch (unit)
            {
                case "kg":
                    convertedValue = "千克";
                    break;
                case "500g":
                    convertedValue = "斤";
                    break;
                case "50g":
                    convertedValue = "两";
                    break;
                case "g":
                    convertedValue = "克";
                    break;
            }
            return convertedValue;
        }

        /// <summary>
        /// Reverses the Chinese mapping: "斤" becomes "500g" and "两" becomes "50g". Any other value
        /// passes through.
        /// </summary>
        private string ConvertToShortEngName(string unit)
        {
            var convertedValue = unit;
            switch (unit)
            {
                case "千克":
                    convertedValue = "kg";
                    break;
                case "斤":
                    convertedValue = "500g";
                    break;
                case "两":
                    convertedValue = "50g";
                    break;
                case "克":
                    convertedValue = "g";
                    break;
            }
            return convertedValue;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var type = parameter as string;
            var unit = value as string;
            // When the parameter is missing or unrecognised, the code falls through to the Chinese
            // mapping. For example, parameter null with value "g" yields "克".
            switch (type)
            {
                case "zh-cn":
                    return ConvertToShortZhcnName(unit);
                case "eng":
                    return ConvertToShortEngName(unit);
                case "shortName":
                    return ConvertToShortUintName(unit);
            }
            return ConvertToShortZhcnName(unit);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back is a no-op, so two-way bindings write the displayed text back
            // unchanged.
            return value;
        }
    }
}
