/*
 * One preset remark phrase that can be toggled into or out of its owner's InputRemark text.
 * Selecting it appends the phrase and deselecting it cuts the phrase out. The option also watches
 * InputRemark, so typing or removing the phrase by hand updates the check state. The check state
 * is written to the field there rather than through IsSelected, so the refresh does not edit the
 * text again.
 */
using PeltaLin.Core;
using System;
using System.Linq;
using System.Windows.Controls;

namespace PeltaLin.ShoppingcartModule.Remark.ViewModels
{
	public class RemarkOption : Bindable
	{
		private string _content;
		private bool _isSelected;
		private RemarkViewModel _remarkViewModel;
		/// <summary>
		/// Phrases in a remark are split on ASCII and full-width commas and semicolons and on the
		/// ideographic full stop.
		/// </summary>
		private char[] _separators = new char[] { ',' , '，', '。', '；', ';' };

		internal RemarkOption(RemarkViewModel remarkViewModel)
		{
			if (remarkViewModel == null)
				throw new ArgumentException("remarkViewModel");

			_remarkViewModel = remarkViewModel;
			_remarkViewModel.PropertyChanged -= RemarkViewModelPropertyChangedHandler;
			_remarkViewModel.PropertyChanged += RemarkViewModelPropertyChangedHandler;
		}

		public string Content
		{
			get
			{
				return _content;
			}
			set
			{
				_content = value;
				RaiseNotifyPropertyChanged("Content");
			}
		}

		/// <summary>
		/// The setter rewrites InputRemark, and the resulting change notification then refreshes
		/// this and every other option.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				_isSelected = value;
				SelectOption(value);
				RaiseNotifyPropertyChanged("IsSelected");
			}
		}

		private void RemarkViewModelPropertyChangedHandler(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "InputRemark")
			{
				RefreshRemarkOptionsState(_remarkViewModel.InputRemark);
			}
		}

		private void SelectOption(bool isSelected)
		{
			var remark = _remarkViewModel.InputRemark ?? string.Empty;
			var option = Content?.ToString() ?? string.Empty;
			if (isSelected)
			{
				// A phrase already present as a whole token is not appended again; for remark "A"
				// and option "B" the result is "A,B", and for an empty remark just "B".
				if (remark.Split(_separators).Where(o => !string.IsNullOrEmpty(o)).Contains(option))
					return;

				if (!string.IsNullOrEmpty(remark))
					option = "," + option;

				_remarkViewModel.InputRemark = remark + option;
			}
			else
			{
				var toRemark = string.Empty;
				var hasSeparator = false;
				foreach (var item in _separators)
				{
					// Each separator pass restarts from the original remark, so if matches follow
					// more than one separator kind, only the last such pass's result is kept.
					var text = remark;
					var found = false;
					var index = text.IndexOf(item + option);
					while (index >= 0)
					{
						var end = index + 1 + option.Length;
						// A match counts only when the phrase ends at the text end or before a
						// separator, e.g. "A,B;C" without "B" becomes "A;C".
						if (end == text.Length || _separators.Contains(text[end]))
						{
							text = text.Remove(index, option.Length + 1);
							found = true;
							// After a removal the text shifts left, so the search resumes at the
							// same index.
							index = text.IndexOf(item + option, index);
						}
						else
						{
							index = text.IndexOf(item + option, index + 1);
						}
					}
					if (found)
					{
						toRemark = text;
						hasSeparator = true;
					}
				}
				// With no separator-preceded match, a leading phrase is cut off, e.g. "B,A"
				// becomes ",A"; any other remark becomes empty.
				if (!hasSeparator)
				{
					if (remark.StartsWith(option))
					{

						toRemark = remark.Substring(option.Length);
					}
					else
					{
						toRemark = string.Empty;
					}
				}
				_remarkViewModel.InputRemark = toRemark;
			}
		}

		private void RefreshRemarkOptionsState(string inputRemark)
		{
			if (inputRemark == null)
			{
				inputRemark = string.Empty;
			}

			// An empty phrase is never selected, and no notification is raised for it.
			if (string.IsNullOrEmpty(Content))
			{
				_isSelected = false;
				return;
			}

			if (inputRemark.Split(_separators).Where(o => !string.IsNullOrEmpty(o)).Contains(Content))
			{
				_isSelected = true;
			}
			else
			{
				_isSelected = false;
			}
			RaiseNotifyPropertyChanged("IsSelected");
		}
	}
}
