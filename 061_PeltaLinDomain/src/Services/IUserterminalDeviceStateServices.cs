/*
 * Declares storing a terminal device state report from a request model, with the outcome message
 * returned through msg.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Services
{
	public interface IUserterminalDeviceStateServices : IBaseServices
	{

		/// <summary>
		/// 上报存储
		/// </summary>
		/// <returns></returns>
		bool AddStateReportLog(UserterminalDeviceStateRequestModel requestModel, out string msg);
	}
}
