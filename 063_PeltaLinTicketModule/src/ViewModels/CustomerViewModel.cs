/*
 * Wraps a Customer record for binding: the constructor copies its id, name, phone and stored
 * balance into notifying properties and picks an avatar image source. Every setter is private, so
 * the values change only inside the class, and each set raises a property-changed notification.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Helpers;

namespace PeltaLin.TicketModule.ViewModels
{
	/// <summary>
	/// 会员视图模型
	/// </summary>
	public class CustomerViewModel : Bindable
	{
		private long _uid;
		private string _avatar;
		private string _name;
		private string _tel;
		private decimal _balance;
		private Customer _customer;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="customer">会员信息</param>
		public CustomerViewModel(Customer customer)
		{
			// Customer is assigned first because the following lines read from it; a null customer
			// fails on the next line.
			Customer = customer;
			Uid = Customer.UId;
			Name = Customer.Name;
			Tel = Customer.Tel;
			Balance = Customer.Money;
			// A non-empty photo path is joined to a fixed image host to form a web address;
			// otherwise the avatar falls back to a default image packaged in a resources assembly.
			if (!string.IsNullOrEmpty(Customer.PhotoPath))
			{
				Avatar = PathHelper.Combine("https://images.example/", customer.PhotoPath);
			}
			else
			{
				Avatar = "pack://application:,,,/PeltaLin.Resources;;component/Images/UserDefaultAvatar.png";
			}
		}

		/// <summary>
		/// 会员号
		/// </summary>
		public long Uid { get => _uid; private set { _uid = value; RaiseNotifyPropertyChanged(nameof(Uid)); } }
		/// <summary>
		/// 头像
		/// </summary>
		public string Avatar { get => _avatar; private set { _avatar = value; RaiseNotifyPropertyChanged(nameof(Avatar)); } }
		/// <summary>
		/// 姓名
		/// </summary>
		public string Name { get => _name; private set { _name = value; RaiseNotifyPropertyChanged(nameof(Name)); } }
		/// <summary>
		/// 手机号
		/// </summary>
		public string Tel { get => _tel; private set { _tel = value; RaiseNotifyPropertyChanged(nameof(Tel)); } }
		/// <summary>
		/// 会员储值
		/// </summary>
		public decimal Balance { get => _balance; private set { _balance = value; RaiseNotifyPropertyChanged(nameof(Balance)); } }
		/// <summary>
		/// 会员信息
		/// </summary>
		public Customer Customer { get => _customer; private set { _customer = value; RaiseNotifyPropertyChanged(nameof(Customer)); } }
	}
}
