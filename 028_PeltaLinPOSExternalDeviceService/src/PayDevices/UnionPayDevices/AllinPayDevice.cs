/*
 * Runs one card transaction through an installed COM payment component reached by ProgID and maps
 * its answer into a PayDeviceResult. CallDevice creates three late-bound objects: a request, a
 * response and a processor. It writes named fields into the request with PutValue, hands both
 * objects to TransProcess, then reads named fields back from the response with GetValue. It
 * returns true only when the response code is "00". Any exception is logged and yields false, with
 * the result still holding its initial message.
 */
using System;

using System.IO;

using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;


namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
	/// <summary>
	/// 通联
	/// </summary>
	public class AllinPayDevice : IPayDevice
	{
		/// <summary>
		/// Enable only checks that this file exists; the COM classes are still looked up by ProgID
		/// at call time, and if they are not registered GetTypeFromProgID returns null,
		/// CreateInstance throws and the catch logs it.
		/// </summary>
		private const String componentPath = @"C:\ALLINPAY\ALLINPAY\ALLINPAY.dll";
		#region IPayDevice 成员

		public bool Enable
		{
			get { return System.IO.File.Exists(componentPath); }
		}

		public bool CallDevice(PayDeviceRequest requestContext, out PayDeviceResult unionPayResult)
		{
			bool ret = false;
			//input parameter initialization

			String cardType = "01";       //Debit Card
			String retCode = "";          //returned code
			String RejExplain = "";
			String CardNumber = "";         //bank card 
			String PosTraceNumber = "";       //bank card voucher
			String HostserialNumber = ""; //retrieval reference code
			String TransDate = "";
			// Created before the try so the out parameter is always assigned; if anything throws,
			// the caller receives this object with only this message set and no return code.
			unionPayResult = new PayDeviceResult() { Message = "通联退款未完成" };

			Type typeRequest = null;
			Type typeResponse = null;
			Type type = null;

			object objRequest = null;
			object objResponse = null;
			object obj = null;

			try
			{
				typeRequest = Type.GetTypeFromProgID("ALLINPAY.RequestData");
				typeResponse = Type.GetTypeFromProgID("ALLINPAY.ResponseData");
				type = Type.GetTypeFromProgID("ALLINPAY.MisPos");
				objRequest = Activator.CreateInstance(typeRequest);
				objResponse = Activator.CreateInstance(typeResponse);
				obj = Activator.CreateInstance(type);

				//Set Card Type
				type.InvokeMember("PutValue", System.Reflection.BindingFlags.InvokeMethod, null, objRequest, new object[] { "CardType", cardType });

				//Set transaction type
				string transType = "02";
				// Maps Consumption to 02, Refund to 03 and RePrint to 16; any other transaction
				// type keeps the default 02 set just above.
				switch (requestContext.TransactionType)
				{
					//消费交易
					case TransactionType.Consumption:
						transType = "02";
						break;
					case TransactionType.Refund:
						transType = "03";
						break;
					case TransactionType.RePrint:
						transType = "16";
						break;
				}
				type.InvokeMember("PutValue", System.Reflection.BindingFlags.InvokeMethod, null, objRequest, new object[] { "TransType", transType });

				//Set trading amount          
				type.InvokeMember("PutValue", System.Reflection.BindingFlags.InvokeMethod, null, objRequest, new object[] { "Amount", requestContext.Amount });

				// The original trace number, reference number and date are written only when
				// non-empty, so a plain consumption leaves these request fields unset.
				if (!String.IsNullOrEmpty(requestContext.OldTraceNo)) type.InvokeMember("PutValue", System.Reflection.BindingFlags.InvokeMethod, null, objRequest, new object[] { "OldTraceNumber", requestContext.OldTraceNo });
				if (!String.IsNullOrEmpty(requestContext.OldRefNo)) type.InvokeMember("PutValue", System.Reflection.BindingFlags.InvokeMethod, null, objRequest, new object[] { "HostserialNumber", requestContext.OldRefNo });
				if (!String.IsNullOrEmpty(requestContext.OldDate)) type.InvokeMember("PutValue", System.Reflection.BindingFlags.InvokeMethod, null, objRequest, new object[] { "TransDate", requestContext.OldDate });

				//Bundle call (first parameter: input parameters; second parameter: returned value)
				type.InvokeMember("TransProcess", System.Reflection.BindingFlags.InvokeMethod, null, obj, new object[] { objRequest, objResponse });

				//获取返回值
				retCode = typeResponse.InvokeMember("GetValue", System.Reflection.BindingFlags.InvokeMethod, null, objResponse, new object[] { "RejCode" }).ToString();
				// Every field read is converted with ToString, so a field the component returns as
				// null throws here and the whole call ends in the catch with ret still false.
				RejExplain = typeResponse.InvokeMember("GetValue", System.Reflection.BindingFlags.InvokeMethod, null, objResponse, new object[] { "RejCodeExplain" }).ToString();
				CardNumber = typeResponse.InvokeMember("GetValue", System.Reflection.BindingFlags.InvokeMethod, null, objResponse, new object[] { "CardNumber" }).ToString();
				PosTraceNumber = typeResponse.InvokeMember("GetValue", System.Reflection.BindingFlags.InvokeMethod, null, objResponse, new object[] { "PosTraceNumber" }).ToString();
				HostserialNumber = typeResponse.InvokeMember("GetValue", System.Reflection.BindingFlags.InvokeMethod, null, objResponse, new object[] { "HostserialNumber" }).ToString();
				TransDate = typeResponse.InvokeMember("GetValue", System.Reflection.BindingFlags.InvokeMethod, null, objResponse, new object[] { "TransDate" }).ToString();



				// Only "00" counts as success, but the fields below are copied in either case, so
				// a rejected call still carries the card number and the RejCodeExplain text as its
				// message.
				if (retCode == "00")
				{
					ret = true;
				}
				else
				{
					ret = false;
				}

				unionPayResult.RetCode = retCode;
				unionPayResult.BankCard = CardNumber;
				unionPayResult.CertificateNumber = PosTraceNumber;
				unionPayResult.TradingRefNumber = HostserialNumber;
				unionPayResult.TradingDate = TransDate;
				unionPayResult.Message = RejExplain;



			}
			catch (Exception ex)
			{
				// The error is only logged, not rethrown, so control falls through to return
				// false.
				Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("通联支付操作异常：" + ex.ToString());
			}

			finally
			{
				objRequest = null;
				objResponse = null;
				obj = null;
				typeRequest = null;
				typeResponse = null;
				type = null;
			}

			return ret;
		}

		#endregion
	}
}
