using System.Drawing;
using System.Windows.Forms;
using FenreLor.Controls;
using PosTouch.ViewModels;
using PosTouch.ViewModels.SystemSettings;

namespace PosTouch.Views.ChildViews.SytemSettings
{
    /// <summary>
    /// Base of the editor rows SettingItemViewDataTemplateSelector picks by a row's SettingType (beside
    /// SettingItemButtonView and SettingItemTextView): the row's title on the left and its editor on the right.
    /// </summary>
    public abstract class SettingItemEditorView : MetroPanel, IWinFormView
    {
        protected readonly MetroLabel lblTitle = new MetroLabel();

        protected SettingItemEditorView(Control editor)
        {
            Size = new Size(707, 64);
            Border = new Padding(0, 1, 0, 0);
            lblTitle.AutoSize = false;
            lblTitle.Location = new Point(20, 0);
            lblTitle.Size = new Size(380, 64);
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            editor.Location = new Point(420, 16);
            editor.Width = 260;
            Controls.Add(lblTitle);
            Controls.Add(editor);
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            var item = viewModel as SystemSettingItemViewModel;
            if (item == null) return;
            this.CreateBinding(lblTitle, "Text", item, item.GetPropertyNameEx(o => o.Title));
            BindEditor(item);
        }

        protected abstract void BindEditor(SystemSettingItemViewModel item);
    }

    /// <summary>
    /// An on/off row (SettingType.CheckBox): checked while the row's value is true.
    /// </summary>
    public class SettingItemSwitchView : SettingItemEditorView
    {
        private readonly MetroCheckBox chkValue;

        public SettingItemSwitchView() : this(new MetroCheckBox())
        {
        }

        private SettingItemSwitchView(MetroCheckBox editor) : base(editor)
        {
            chkValue = editor;
        }

        protected override void BindEditor(SystemSettingItemViewModel item)
        {
            chkValue.Checked = System.Convert.ToBoolean(item.SettingValue ?? false);
            chkValue.CheckedChanged += (sender, e) => item.SettingValue = chkValue.Checked;
        }
    }

    /// <summary>
    /// A drop-down row (SettingType.ComboBox): the row's choices, the selected one written back to it.
    /// </summary>
    public class SettingItemComboBoxView : SettingItemEditorView
    {
        private readonly MetroComboBox cbValue;

        public SettingItemComboBoxView() : this(new MetroComboBox())
        {
        }

        private SettingItemComboBoxView(MetroComboBox editor) : base(editor)
        {
            cbValue = editor;
            cbValue.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        protected override void BindEditor(SystemSettingItemViewModel item)
        {
            if (item.SourceItems != null)
            {
                cbValue.Items.AddRange(item.SourceItems);
            }
            cbValue.SelectedItem = item.ItemSelected;
            cbValue.SelectedIndexChanged += (sender, e) => item.ItemSelected = cbValue.SelectedItem as SourceItem;
        }
    }

    /// <summary>
    /// A text row (SettingType.TextBox): the row's text, written back as it is typed.
    /// </summary>
    public class SettingItemTextBoxView : SettingItemEditorView
    {
        private readonly MetroTextBox txtValue;

        public SettingItemTextBoxView() : this(new MetroTextBox())
        {
        }

        private SettingItemTextBoxView(MetroTextBox editor) : base(editor)
        {
            txtValue = editor;
        }

        protected override void BindEditor(SystemSettingItemViewModel item)
        {
            this.CreateBinding(txtValue, "Text", item, item.GetPropertyNameEx(o => o.SettingText), isDataSourceUpdate: true);
        }
    }
}
