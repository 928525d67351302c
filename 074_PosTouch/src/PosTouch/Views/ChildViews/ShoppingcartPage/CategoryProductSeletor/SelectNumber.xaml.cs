/*
 * Touch number pad that builds a quantity string from tapped keys. Each key is a CheckBoxEx whose
 * content is appended to SelectItems, and RefreshNumber joins that list into the Qty dependency
 * property. The per-key flag properties mark which keys appear in the entry. The backspace icon
 * removes the last entry and clears its key flag once no copy of it remains. Clearing Qty from
 * outside to null or whitespace resets the list and all flags.
 */
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.ShoppingcartPage.CategoryProductSeletor
{
    /// <summary>
    /// SelectNumber.xaml 的交互逻辑
    /// </summary>
    public partial class SelectNumber : UserControl
    {
        #region 依赖属性

        /// <summary>
        /// Qty's change callback lets a caller reset the pad by clearing it. A non-empty value set
        /// from outside leaves SelectItems untouched, so the next key tap rebuilds Qty from the old
        /// list and overwrites that value.
        /// </summary>
        public static readonly DependencyProperty QtyProperty = DependencyProperty.Register(
            nameof(Qty), typeof(string), typeof(SelectNumber), new PropertyMetadata(string.Empty, QtyPropertyChangedCallback));

        /// <summary>
        /// One flag per key, all false by default. The switches below map key content to flags, for
        /// example "2" to TowIsChecked. A flag stays true while at least one copy of its key
        /// remains in SelectItems.
        /// </summary>
        public static readonly DependencyProperty OneIsCheckedProperty = DependencyProperty.Register("OneIsChecked", typeof(bool), typeof(SelectNumber), new PropertyMetadata(false));
        public static readonly DependencyProperty TowIsCheckedProperty = DependencyProperty.Register("TowIsChecked", typeof(bool), typeof(SelectNumber), new PropertyMetadata(false));
        public static readonly DependencyProperty ThreeIsCheckedProperty = DependencyProperty.Register("ThreeIsChecked", typeof(bool), typeof(SelectNumber), new PropertyMetadata(false));
        public static readonly DependencyProperty FourIsCheckedProperty = DependencyProperty.Register("FourIsChecked", typeof(bool), typeof(SelectNumber), new PropertyMetadata(false));
        public static readonly DependencyProperty FiveIsCheckedProperty = DependencyProperty.Register("FiveIsChecked", typeof(bool), typeof(SelectNumber), new PropertyMetadata(false));
        public static readonly DependencyProperty SixIsCheckedProperty = DependencyProperty.Register("SixIsChecked", typeof(bool), typeof(SelectNumber), new PropertyMetadata(false));
        public static readonly DependencyProperty SevenIsCheckedProperty = DependencyProperty.Register("SevenIsChecked", typeof(bool), typeof(SelectNumber), new PropertyMetadata(false));
        public static readonly DependencyProperty EightIsCheckedProperty = DependencyProperty.Register("EightIsChecked", typeof(bool), typeof(SelectNumber), new PropertyMetadata(false));
        public static readonly DependencyProperty NineIsCheckedProperty = DependencyProperty.Register("NineIsChecked", typeof(bool), typeof(SelectNumber), new PropertyMetadata(false));
        public static readonly DependencyProperty ZeroIsCheckedProperty = DependencyProperty.Register("ZeroIsChecked", typeof(bool), typeof(SelectNumber), new PropertyMetadata(false));
        public static readonly DependencyProperty PointIsCheckedProperty = DependencyProperty.Register("PointIsChecked", typeof(bool), typeof(SelectNumber), new PropertyMetadata(false));

        public string Qty
        {
            get => (string)GetValue(QtyProperty);
            set => SetValue(QtyProperty, value);
        }

        /// <summary>
        /// This runs on every Qty change but only acts when the new value is null or whitespace,
        /// for example when Qty goes from "12.5" to "". Backspacing the last character also lands
        /// here, because RefreshNumber then writes an empty string. The cast holds because the
        /// property is registered on SelectNumber.
        /// </summary>
        private static void QtyPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var temp = d as SelectNumber;

            if (e.NewValue == null || string.IsNullOrWhiteSpace(e.NewValue.ToString()))
            {
                temp.ClearNumber();
            }
        }

        /// <summary>
        /// Empties the entry list and resets every key flag. It does not write Qty itself, so
        /// callers that need Qty cleared must set it or call RefreshNumber.
        /// </summary>
        private void ClearNumber()
        {
            this.SelectItems.Clear();
            
            this.ZeroIsChecked = false;
            

            this.OneIsChecked = false;
            
            this.TowIsChecked = false;
            
            this.ThreeIsChecked = false;
            
            this.FourIsChecked = false;
            
            this.FiveIsChecked = false;
            
            this.SixIsChecked = false;
            
            this.SevenIsChecked = false;
            
            this.EightIsChecked = false;
            
            this.NineIsChecked = false;
            
            this.PointIsChecked = false;
            
        }

        #endregion 依赖属性

        /// <summary>
        /// Keys tapped so far, in order, one string per tap, with duplicates kept. After
        /// RefreshNumber, Qty equals the concatenation of this list.
        /// </summary>
        private List<string> SelectItems = new List<string>();

        public SelectNumber()
        {
            this.InitializeComponent();

            // The control is its own data context, so its XAML binds to these properties directly.
            // A binding placed on this control's properties in a parent's markup therefore
            // resolves against the control unless it names another source.
            this.DataContext = this;
        }

        public void RefreshNumber()
        {
            string temp = string.Empty;

            foreach (string StringItem in this.SelectItems)
            {
                temp += StringItem;
            }

            // For example, ["1","2",".","5"] gives "12.5". SetCurrentValue changes the value
            // without replacing a binding on Qty, which a plain setter would do.
            this.SetCurrentValue(QtyProperty, temp);
        }

        /// <summary>
        /// Backspace handler, which does nothing on an empty list. The key flag is cleared only
        /// when the last entry is its only occurrence. So for ["1","1"], one backspace leaves
        /// OneIsChecked true and a second backspace clears it.
        /// </summary>
        private void Icon_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.SelectItems.Count > 0)
            {
                string itemLast = this.SelectItems.LastOrDefault();

                if (itemLast != null)
                {
                    int count = this.SelectItems.Count(t => t == itemLast);

                    if (count == 1)
                    {
                        switch (itemLast)
                        {
                            case "0":
                                this.ZeroIsChecked = false;
                                break;

                            case "1":
                                this.OneIsChecked = false;
                                break;

                            case "2":
                                this.TowIsChecked = false;
                                break;

                            case "3":
                                this.ThreeIsChecked = false;
                                break;

                            case "4":
                                this.FourIsChecked = false;
                                break;

                            case "5":
                                this.FiveIsChecked = false;
                                break;

                            case "6":
                                this.SixIsChecked = false;
                                break;

                            case "7":
                                this.SevenIsChecked = false;
                                break;

                            case "8":
                                this.EightIsChecked = false;
                                break;

                            case "9":
                                this.NineIsChecked = false;
                                break;

                            case ".":
                                this.PointIsChecked = false;
                                break;

                            default:
                                break;
                        }
                    }
                    // The removal comes after the count, because the count must include the entry
                    // being removed for the only-occurrence test to work.
                    this.SelectItems.RemoveAt(this.SelectItems.Count - 1);
                }

                this.RefreshNumber();
            }
        }

        /// <summary>
        /// Key handler. Only CheckBoxEx senders with non-empty content count, and the content
        /// string itself is what gets appended. Content that is not a digit or "." sets no flag but
        /// is still appended.
        /// </summary>
        private void Number_Click(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBoxEx)
            {
                CheckBoxEx tempCheckBoxEx = (CheckBoxEx)sender;
                string item = tempCheckBoxEx.Content?.ToString();

                if (!string.IsNullOrEmpty(item))
                {
                    bool point = false;

                    switch (item)
                    {
                        case "0":
                            this.ZeroIsChecked = true;
                            break;

                        case "1":
                            this.OneIsChecked = true;
                            break;

                        case "2":
                            this.TowIsChecked = true;
                            break;

                        case "3":
                            this.ThreeIsChecked = true;
                            break;

                        case "4":
                            this.FourIsChecked = true;
                            break;

                        case "5":
                            this.FiveIsChecked = true;
                            break;

                        case "6":
                            this.SixIsChecked = true;
                            break;

                        case "7":
                            this.SevenIsChecked = true;
                            break;

                        case "8":
                            this.EightIsChecked = true;
                            break;

                        case "9":
                            this.NineIsChecked = true;
                            break;

                        case ".":
                            point = true;
                            this.PointIsChecked = true;
                            break;

                        default:
                            break;
                    }
                    // The point flag is set before this check, so a rejected second point still
                    // leaves PointIsChecked true.
                    if (point)
                    {
                        int count = this.SelectItems.Count(t => t == ".");

                        // Only one point is allowed. A second one shows an alert and is not
                        // appended, so "1.2" plus "." stays "1.2". The message controller comes
                        // from ObjectsContainer and is given this control as owner before
                        // alerting.
                        if (count >= 1)
                        {
                            var ctrl = ObjectsContainer.GetObject<IMessageController>(false);
                            
                            ctrl.SetOwner(this);
                            
                            ctrl.Alert(".小数点已经点过了请确认");
                            
                        }
                        else
                        {
                            this.SelectItems.Add(item);
                            this.RefreshNumber();
                        }
                    }
                    else
                    {
                        this.SelectItems.Add(item);
                        this.RefreshNumber();
                    }
                }
            }
        }

        public bool OneIsChecked
        {
            get => (bool)GetValue(OneIsCheckedProperty);
            set => SetValue(OneIsCheckedProperty, value);
        }

        public bool TowIsChecked
        {
            get => (bool)GetValue(TowIsCheckedProperty);
            set => SetValue(TowIsCheckedProperty, value);
        }

        public bool ThreeIsChecked
        {
            get => (bool)GetValue(ThreeIsCheckedProperty);
            set => SetValue(ThreeIsCheckedProperty, value);
        }

        public bool FourIsChecked
        {
            get => (bool)GetValue(FourIsCheckedProperty);
            set => SetValue(FourIsCheckedProperty, value);
        }

        public bool FiveIsChecked
        {
            get => (bool)GetValue(FiveIsCheckedProperty);
            set => SetValue(FiveIsCheckedProperty, value);
        }

        public bool SixIsChecked
        {
            get => (bool)GetValue(SixIsCheckedProperty);
            set => SetValue(SixIsCheckedProperty, value);
        }

        public bool SevenIsChecked
        {
            get => (bool)GetValue(SevenIsCheckedProperty);
            set => SetValue(SevenIsCheckedProperty, value);
        }

        public bool EightIsChecked
        {
            get => (bool)GetValue(EightIsCheckedProperty);
            set => SetValue(EightIsCheckedProperty, value);
        }

        public bool NineIsChecked
        {
            get => (bool)GetValue(NineIsCheckedProperty);
            set => SetValue(NineIsCheckedProperty, value);
        }

        public bool ZeroIsChecked
        {
            get => (bool)GetValue(ZeroIsCheckedProperty);
            set => SetValue(ZeroIsCheckedProperty, value);
        }

        public bool PointIsChecked
        {
            get => (bool)GetValue(PointIsCheckedProperty);
            set => SetValue(PointIsCheckedProperty, value);
        }
    }
}
