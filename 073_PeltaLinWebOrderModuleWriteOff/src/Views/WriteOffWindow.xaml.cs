/*
 * Code-behind for the write-off input window, which shares the single WriteOffViewModel.Current
 * instance. Opening the window clears that model's barcode and registers this window, prefix
 * buttons edit the input text, and Enter asks the view model to confirm.
 */
using PeltaLin.UIKit.Controls;
using PeltaLin.WebOrderModule.WriteOff.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.WebOrderModule.WriteOff.Views
{
	public partial class WriteOffWindow : WindowEx
	{
		public WriteOffWindow()
		{
			this.InitializeComponent();
			WriteOffViewModel.Current.Barcode = string.Empty;
			WriteOffViewModel.Current.WriteOffWindow = this;
			base.DataContext = WriteOffViewModel.Current;
			this.txtInput.Focus();
		}

		private void Button_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			Button button = sender as Button;
			if (button != null && button.Content != null)
			{
				this.SetInputPrefix(Convert.ToString(button.Content));
				this.txtInput.Focus();
				// The caret is moved to the end so typing continues after the existing text.
				if (this.txtInput.Text.Length > 0)
				{
					this.txtInput.SelectionStart = this.txtInput.Text.Length;
				}
			}
		}

		/// <summary>
		/// Toggles a two-character prefix on the input. Empty or one-character text gets the prefix
		/// prepended, and so does text starting with two digits. Text already starting with the
		/// prefix loses it, and any other two leading characters are replaced by it. With prefix
		/// AB, 123 becomes AB123, AB123 becomes 123, and CD123 becomes AB123.
		/// </summary>
		private void SetInputPrefix(string prefix)
		{
			string text = this.txtInput.Text;
			if (string.IsNullOrEmpty(text))
			{
				text = prefix;
			}
			else
			{
				if (text.Length == 1)
				{
					text = prefix + text;
				}
				else
				{
					if (text.Length > 1)
					{
						string text2 = text.Substring(0, 2);
						int num = 0;
						if (int.TryParse(text2, out num))
						{
							text = prefix + text;
						}
						else
						{
							if (text2 == prefix)
							{
								text = text.Substring(2, text.Length - 2);
							}
							else
							{
								text = prefix + text.Substring(2, text.Length - 2);
							}
						}
					}
				}
			}
			this.txtInput.Text = text;
		}

		private void txtInput_PressEnter(object sender, EventArgs e)
		{
			// Confirmation runs on the shared view model, which reads the bound input.
			WriteOffViewModel.Current.Confirmed();
		}
	}
}
