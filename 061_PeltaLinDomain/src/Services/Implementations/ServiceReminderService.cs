/*
 * Fetches client notification messages from the Java API. It returns an empty list instead of null
 * for a failure status, a null result or an exception, so callers can always enumerate the result.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using Newtonsoft.Json;
using log4net;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Services.Implementations
{
    public class ServiceReminderService : IServiceReminderService, IBaseServices
    {
		/// <summary>客户端消息（氛围灯，工牌，提醒等）</summary>
		/// <returns>消息列表</returns>
		public List<ServiceReminderMessage> GetMessageList()
		{
			try
			{
				var response = this.DoJavaApiRequest<BaseApiModel, ApiResult<List<ServiceReminderMessage>>>(
					"/pos/v1/Message/MessageNotifyList",
					new BaseApiModel());
				// A failure status returns an empty list without logging.
				if (response.Status != ResponseStatus.Success)
				{
					return new List<ServiceReminderMessage>();
				}
				return response.Result ?? new List<ServiceReminderMessage>();
			}
			catch (Exception ex)
			{
				// Only exceptions are logged, with the full exception text.
				LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
				return new List<ServiceReminderMessage>();
			}
		}
	}
}
