/*
 * Serializable color or size entry with name, pinyin, number, optional order and type, and a group
 * uid. Every property is a virtual wrapper over its private field with no added logic, so
 * subclasses can override access.
 */
using System;

namespace PeltaLin.Domain.Objects
{
	[Serializable]
	public class ProductColorSize
	{
		private string _name;

		private string _pinyin;

		private int? _orderNumber;

		private int? _type;

		/// <summary>
		/// Group uid kept as a long, 0 when unset.
		/// </summary>
		private long _groupUid;

		private string _number;

		public virtual string name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		public virtual string pinyin
		{
			get
			{
				return _pinyin;
			}
			set
			{
				_pinyin = value;
			}
		}

		public virtual int? orderNumber
		{
			get
			{
				return _orderNumber;
			}
			set
			{
				_orderNumber = value;
			}
		}

		public virtual int? type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}

		public virtual long groupUid
		{
			get
			{
				return _groupUid;
			}
			set
			{
				_groupUid = value;
			}
		}

		public virtual string number
		{
			get
			{
				return _number;
			}
			set
			{
				_number = value;
			}
		}
	}
}
