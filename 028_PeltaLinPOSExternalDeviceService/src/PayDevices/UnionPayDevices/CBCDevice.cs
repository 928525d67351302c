/*
 * Drives a card terminal through a native DLL export that takes one fixed-width ANSI request
 * string and fills an output buffer. CallDevice builds the request with BuildRequestCommand, calls
 * CARDPAY, parses the buffer with Analyze and reports success only for return code "00".
 * BuildRequestCommand may clear OldTraceNo, OldRefNo or OldDate on the request it is given. The
 * caller's object therefore changes, and the later fields are built from the cleared values.
 * Analyze reads four fixed-width fields and then a '|'-separated tail.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using PeltaLin.POSExternalDeviceServiceFramework;



using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;


namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
	/// <summary>
	/// 建行银联
	/// </summary>
	public class CBCDevice : IPayDevice
	{
		private const string componentPath = @"C:\gmc\sPosDll.dll";

		[DllImport(componentPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		public static extern int CARDPAY(String strin, StringBuilder strout);

		#region IPayDevice 成员

		public bool Enable
		{
			get { return System.IO.File.Exists(componentPath); }
		}

		public bool CallDevice(PayDeviceRequest request, out PayDeviceResult result)
		{
			// Output buffer of 1024 characters for the native call; CARDPAY's integer result is
			// not looked at, so success is judged only from the return code parsed out of this
			// buffer.
			StringBuilder strout = new StringBuilder(1024);
			string input = BuildRequestCommand(request);
			CARDPAY(input, strout);
			result = Analyze(strout.ToString());

			return result.RetCode == "00";
		}

		private string BuildRequestCommand(PayDeviceRequest request)
		{
			StringBuilder builder = new StringBuilder();

			try
			{
				//构造交易类型命令
				switch (request.TransactionType)
				{
					case TransactionType.Consumption:
						builder.Append("S01");
						break;
					// Cancel becomes a refund (R01, trace number cleared) whenever OldDate differs
					// from today's date in yyyyMMdd form, which includes a null or empty OldDate;
					// only a same-day cancel is sent as a void (V01), with date and reference
					// cleared so the trace number is what gets sent.
					case TransactionType.Cancel:
						//由于收银机撤消无法正常操作,尝试通过退货方式进行退款
						//如果撤消的日期不是当日的日期,则表示撤消的是隔日刷卡,
						//将输入的参考号当做前一天的Reference号
						//将同时向Traceno传入空值.否则表示正常的撤消
						if (request.OldDate != DateTime.Now.ToString("yyyyMMdd"))
						{
							request.OldTraceNo = string.Empty;
							builder.Append("R01");
						}
						else
						{
							builder.Append("V01");
							request.OldDate = string.Empty;
							request.OldRefNo = string.Empty;
						}
						break;
					case TransactionType.Refund:
						request.OldTraceNo = string.Empty;
						builder.Append("R01");
						break;
					case TransactionType.RePrint:
						builder.Append("P02");
						request.OldRefNo = string.Empty;
						request.OldTraceNo = string.Empty;
						request.OldDate = string.Empty;
						break;
					case TransactionType.Settlement:
						builder.Append("ST1");
						break;
				}

				//交易金额
				decimal amount = Math.Round(request.Amount * 100, MidpointRounding.AwayFromZero);
				// Amount is sent in cents as 12 zero-padded digits: 12.345 becomes 1234.5, rounds
				// away from zero to 1235 and is sent as 000000001235.
				builder.Append(amount.ToString().PadLeft(12, '0'));

				//前一个Voucher号(当交易类型为消费撤消和退货时，该值必须)
				string oldreference = string.Empty;
				// The 18-character reference slot holds the original trace number if one survived
				// the switch; otherwise it holds the reference number followed by characters 4 to
				// 7 of an 8-character yyyyMMdd OldDate (its MMdd part), and it stays blank if
				// either is missing.
				if (!string.IsNullOrEmpty(request.OldTraceNo))
				{
					oldreference = request.OldTraceNo;
				}
				else
				{
					//DLL文档规定，只有向前撤销或退货时，Reference可以传入置空,
					//隔日的撤消和退货都需要传入前一天的Reference号
					if (!string.IsNullOrEmpty(request.OldRefNo) && !string.IsNullOrEmpty(request.OldDate) && request.OldDate.Length == 8)
					{
						oldreference = request.OldRefNo + request.OldDate.Substring(4, 4);
					}
				}
				builder.Append(oldreference.PadRight(18));

				//POS终端号
				builder.Append(request.PosId.PadRight(10));

				//操作员
				string operid = string.Empty;
				// The operator id is cut to its first six characters or space-padded to six, so
				// with a PosId of at most 10 characters the request is 3+12+18+10+6 = 49
				// characters.
				if (!string.IsNullOrEmpty(request.OperId))
				{
					if (request.OperId.Length > 6)
					{
						operid = request.OperId.Substring(0, 6);
					}
					else
					{
						operid = request.OperId;
					}
				}
				builder.Append(operid.PadRight(6));
			}
			catch (Exception ex)
			{
				Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("构造银联交易数据时出错：" + ex.Message);
			}

			// On an exception, such as a null PosId, the text built so far is returned instead of
			// throwing, and CallDevice still passes it to CARDPAY.
			return builder.ToString();
		}

		//解析来自pos机刷卡支付信息
		private PayDeviceResult Analyze(string response)
		{
			PayDeviceResult result = new PayDeviceResult();
			// An empty response gives a result with no RetCode, which CallDevice treats as
			// failure.
			if (!string.IsNullOrEmpty(response))
			{
				try
				{
					string responseMsg = response;
					//截取指定长度的字符串, 并同时将截取的字符串从responseMsg中删除
					Func<int, string> cut = (len) =>
					{
						string retval;
						// cut returns the next len characters and removes them from responseMsg; a
						// remainder of len characters or fewer is returned whole, and it is
						// removed only when strictly longer than len, so an exact-length remainder
						// also stays in place.
						if (len <= responseMsg.Length)
						{
							retval = responseMsg.Substring(0, len);
						}
						else
						{
							retval = responseMsg;
						}

						if (len < responseMsg.Length) responseMsg = responseMsg.Substring(len);

						return retval;
					};

					//解析返回码,错误信息,卡号和金额
					result.RetCode = cut(2).ToString();
					// Fixed layout of a 2-character return code, 38-character message,
					// 19-character card number and 12-character amount, 71 characters in all,
					// before the '|'-separated tail.
					result.Message = cut(38).ToString();
					result.BankCard = cut(19).ToString();
					result.Amount = cut(12).ToString();

					if (responseMsg.Length > 0)
					{
						// Tail fields are taken by position: 2 merchant, 3 terminal, 10 batch, 11
						// voucher, 12 date-time, 13 authorization, 14 reference; each is set only
						// if the split produced that many entries.
						string[] properties = responseMsg.Split('|');
						if (properties.Length > 2)
						{
							result.MerchantNumber = properties[2];
						}
						if (properties.Length > 3)
						{
							result.TerminalNumber = properties[3];
						}
						if (properties.Length > 10)
						{
							result.BatchNumber = properties[10];
						}
						if (properties.Length > 11)
						{
							result.CertificateNumber = properties[11];
						}
						if (properties.Length > 12)
						{
							string datetime = properties[12];
							// Only a 10-character value is split, into its first 4 characters as
							// MMdd and its last 6 as hhmmss; any other length leaves both fields
							// unset.
							if (!String.IsNullOrEmpty(datetime) && datetime.Length == 10)
							{
								result.TradingDate = datetime.Substring(0, 4);//原始交易日期 MMdd
								result.TradingTime = datetime.Substring(4, 6);//原始交易时间 hhmmss
							}
						}
						if (properties.Length > 13)
						{
							result.AuthorizationNumber = properties[13];
						}
						if (properties.Length > 14)
						{
							result.TradingRefNumber = properties[14];
						}
					}
					// CreateDate is stamped only when parsing reaches this point without an
					// exception.
					result.CreateDate = DateTime.Now;
				}
				catch (Exception ex)
				{
					Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("银联付款后返回数据记录错误：" + ex.Message + "\r\n数据：" + response);
				}
			}

			return result;
		}

		#endregion
	}
}
