/*
 * Picks the item view that renders one system setting, based on the setting's SettingType. GetView
 * creates a new view on each call. It returns null for null input, for any object that is not a
 * SystemSettingItemViewModel, and for any setting type not listed. GetParentSize ignores the items
 * and returns the parent's current size unchanged.
 */
using PosTouch.ViewModels.SystemSettings;
using PeltaLin.UIKit;

/// <summary>
/// 系统设置项DataTemplate选择器
/// </summary>
namespace PosTouch.Views.ChildViews.SytemSettings
{
    public class SettingItemViewDataTemplateSelector : IWinFormDataTemplateSelector
    {
        public System.Drawing.Size GetParentSize<TItemViewModel>(System.Collections.Generic.IEnumerable<TItemViewModel> viewModel, System.Drawing.Size parentCurrentSize) where TItemViewModel : IEnableItemsBinding
        {
            return parentCurrentSize;
        }

        /// <summary>
        /// 获取IView对象
        /// </summary>
        /// <param name="viewModel">IEnableItemsBinding对象</param>
        /// <returns></returns>
        public IView GetView(object viewModel)
        {
            if (viewModel == null)
                return null;

            // 系统设置项
            if (viewModel is SystemSettingItemViewModel)
            {
                SystemSettingItemViewModel systemSettingsItemViewModel = viewModel as SystemSettingItemViewModel;

                // CheckBox settings are shown with a switch view, not a plain checkbox view. The
                // other four types map to views of the same name.
                switch (systemSettingsItemViewModel.SettingType)
                {
                    case SettingType.CheckBox:
                        return new SettingItemSwitchView();
                    case SettingType.ComboBox:
                        return new SettingItemComboBoxView();
                    case SettingType.TextBox:
                        return new SettingItemTextBoxView();
                    case SettingType.Button:
                        return new SettingItemButtonView();
					case SettingType.Text:
						return new SettingItemTextView();
                    default: break;
                }
            }
            // Null means no view is available, which the caller has to handle for unmatched items.
            return null;
        }
    }
}
