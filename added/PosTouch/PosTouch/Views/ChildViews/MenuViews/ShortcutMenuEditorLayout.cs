using System.Windows.Forms;
using FenreLor.Controls;
using PeltaLin;
using PosTouch.ViewModels.Menus;

namespace PosTouch.Views.ChildViews.MenuViews
{
    /// <summary>
    /// The Windows Forms layout of ShortcutMenuEditorPage: one check box per menu entry (checked when
    /// it is in the shortcut menu; checking puts it in), with save and back buttons; it names no area.
    /// Held in no part: the plainest layout of what the page edits.
    /// </summary>
    public class ShortcutMenuEditorLayout : MetroUserControl, IWinFormLayout
    {
        private readonly FlowLayoutPanel pContent = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
        private readonly MetroPanel pFooter = new MetroPanel { Dock = DockStyle.Bottom, Height = 60 };
        private readonly MetroButton btnSave = new MetroButton { Dock = DockStyle.Right, Width = 160, Text = "保存".Localize() };
        private readonly MetroButton btnClose = new MetroButton { Dock = DockStyle.Left, Width = 160, Text = "返回".Localize() };

        public ShortcutMenuEditorLayout()
        {
            pFooter.Controls.Add(btnSave);
            pFooter.Controls.Add(btnClose);
            Controls.Add(pContent);
            Controls.Add(pFooter);
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void RegisterAreas()
        {
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
        }

        public void ViewBinding(object viewModel)
        {
            var vm = viewModel as ShortcutMenuEditorViewModel;
            if (vm == null)
            {
                return;
            }
            pContent.Controls.Clear();
            foreach (var item in vm.Items)
            {
                var entry = item;
                var box = new CheckBox { Width = 180, Height = 48, Text = entry.Item.Caption, Checked = entry.Item.InShortcutMenu };
                box.CheckedChanged += (sender, e) =>
                {
                    if (box.Checked != entry.Item.InShortcutMenu)
                    {
                        entry.SelectShortcutMenuCallBack?.Invoke(entry);
                    }
                };
                pContent.Controls.Add(box);
            }
            this.CreateEventBinding(btnSave, ControlEventSource.Click, vm.SaveCommand);
            this.CreateEventBinding(btnClose, ControlEventSource.Click, vm.CloseCommand);
        }
    }
}
