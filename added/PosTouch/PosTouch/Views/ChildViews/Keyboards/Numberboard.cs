using System.Drawing;
using System.Windows.Forms;
using PosTouch.ViewModels.Keyboards;

namespace PosTouch.Views.ChildViews.Keyboards
{
    /// <summary>
    /// The Windows Forms number keyboard the card-writing, stock and price screens put in their keyboard area (held in
    /// no part): a button per key of its NumberboardViewModel, which types into the focused input, and the screen's
    /// own key when it has one. ResourceKey names the screen the keyboard belongs to.
    /// </summary>
    public class Numberboard : UserControl, IWinFormView
    {
        private readonly TableLayoutPanel keysPanel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3 };

        public Numberboard(string resourceKey)
        {
            ResourceKey = resourceKey;
            Controls.Add(keysPanel);
        }

        public string ResourceKey { get; private set; }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            var keyboard = viewModel as NumberboardViewModel;
            if (keyboard == null)
            {
                return;
            }
            keysPanel.Controls.Clear();
            foreach (var key in keyboard.Keys)
            {
                var item = key;
                var button = new Button { Text = item.KeyText, Dock = DockStyle.Fill, Margin = new Padding(2), TabStop = false };
                button.Click += (sender, e) => item.SendKeyCommand.Execute(null);
                keysPanel.Controls.Add(button);
            }
            if (keyboard.CustomKey1Action != null)
            {
                var custom = new Button { Text = keyboard.CustomKey1Caption, Dock = DockStyle.Fill, Margin = new Padding(2), TabStop = false };
                custom.Click += (sender, e) => keyboard.CustomKey1Action?.Invoke();
                keysPanel.Controls.Add(custom);
            }
        }
    }
}
