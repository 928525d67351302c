/*
 * Abstract base for remark dialogs that keeps a committed Remark and an editable InputRemark. The
 * preset phrases come from GetCommonRemarks and are wrapped as RemarkOption objects. Init and
 * Cancel reset the edit to the committed text, while Confirm commits it; each then calls its
 * subclass hook.
 */
namespace PeltaLin.ShoppingcartModule.Remark.ViewModels
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using PeltaLin.Core;
	using PeltaLin.ShoppingcartModule.Remark.Views;

	internal abstract class RemarkViewModel : Bindable
	{
		private string _title;
		private string _remark;
		private string _inputRemark;
		private readonly ObservableCollection<RemarkOption> _commonRemarks = new ObservableCollection<RemarkOption>();

		/// <summary>
		/// GetCommonRemarks is called here, before any subclass constructor body runs, so overrides
		/// must not depend on state that constructor sets.
		/// </summary>
		private RemarkViewModel()
		{
			CommonRemarks = new ReadOnlyObservableCollection<RemarkOption>(_commonRemarks);
			var remarks = GetCommonRemarks()?.ToList() ?? new List<string>();

			remarks.ForEach(o =>
			{
				_commonRemarks.Add(new RemarkOption(this) { Content = o });
			});
		}

		/// <summary>
		/// The Chinese-food flag is read from the client context only for remark input; otherwise
		/// it is false.
		/// </summary>
		public RemarkViewModel(string remark, bool isRemarkInput = false) : this(remark, isRemarkInput, isRemarkInput && Domain.Objects.PosClientContext.IsChineseFood)
		{
		}

		internal RemarkViewModel(string remark, bool isRemarkInput, bool isChineseFood) : this()
		{
			Remark = remark ?? string.Empty;
			// The options already subscribed in the private constructor, so this assignment sets
			// their initial check state.
			InputRemark = Remark;
			IsScreenKeyboardEnabled = RemarkScreenKeyboardPolicy.IsEnabled(isChineseFood, isRemarkInput);
		}

		public bool IsScreenKeyboardEnabled { get; private set; }

		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
				RaiseNotifyPropertyChanged("Title");
			}
		}

		/// <summary>
		/// Changed only by the constructor and Confirm.
		/// </summary>
		public string Remark
		{
			get
			{
				return _remark;
			}
			private set
			{
				_remark = value;
				RaiseNotifyPropertyChanged("Remark");
			}
		}

		public string InputRemark
		{
			get
			{
				return _inputRemark;
			}
			set
			{
				_inputRemark = value;
				RaiseNotifyPropertyChanged("InputRemark");
			}
		}

		public ReadOnlyObservableCollection<RemarkOption> CommonRemarks { get; }

		internal bool IsConfirmed { get; private set; }

		public void Init()
		{
			IsConfirmed = false;
			InputRemark = Remark ?? string.Empty;
			OnInit();
		}

		/// <summary>
		/// The edit is committed, and IsConfirmed is set, before OnConfirm runs, so a false result
		/// from the hook does not undo either.
		/// </summary>
		public bool Confirm(out string msg)
		{
			IsConfirmed = true;
			Remark = InputRemark ?? string.Empty;
			return OnConfirm(out msg);
		}

		/// <summary>
		/// Restores the edit from the committed text, which also refreshes option check states,
		/// before calling the hook.
		/// </summary>
		public bool Cancel(out string msg)
		{
			IsConfirmed = false;
			InputRemark = Remark ?? string.Empty;
			return OnCancel(out msg);
		}

		protected abstract void OnInit();

		protected abstract bool OnConfirm(out string msg);

		protected abstract bool OnCancel(out string msg);

		protected abstract IEnumerable<string> GetCommonRemarks();
	}
}
