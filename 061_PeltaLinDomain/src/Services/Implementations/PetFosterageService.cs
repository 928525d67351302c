/*
 * Sends new pets and custom pet types to the backend API. Both methods post with a 30-second
 * timeout and return true on a Success status. Otherwise they copy the server message into msg.
 * Exceptions are logged asynchronously and give false.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data;
using System;


namespace PeltaLin.Domain.Services.Implementations
{
    public class PetFosterageService : IPetFosterageService, IBaseServices
    {
        /// <summary>
        /// 新增宠物信息
        /// </summary>
        /// <param name="customerPet"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool AddPet(CustomerPet customerPet, out string msg)
        {
            msg = string.Empty;
            try
            {
                // The pet goes into the request body under petInfo.
                AddPetModel addPetModel = new AddPetModel()
                {
                    petInfo = customerPet,
                };
                var result = this.DoJavaApiRequest<AddPetModel, ApiResult>("peltalin-api2/pos/v1/customer/addPet", addPetModel, 30000);
                if (result.Status == ResponseStatus.Success)
                {
                    return true;
                }

                // Reached only when the status is not Success.
                msg = result.GetMessage();
            }
            catch (Exception ex)
            {
                // msg stays empty here, so callers see false with no message.
                LoggerFactory.GetLogger().ErrorFormatAsync("新增宠物错误:{0}".Localize(), ex.ToString());

            }
            return false;
        }

        /// <summary>
        /// 新增宠物类型
        /// </summary>
        /// <param name="customerAddPetTypeModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool AddPetType(AddPetTypeModel customerAddPetTypeModel, out string msg)
        {
            msg = string.Empty;
            try
            {
                // The caller's model is posted unchanged.
                var result = this.DoJavaApiRequest<AddPetTypeModel, ApiResult>("peltalin-api2/pos/v1/pet/addCustomPetType", customerAddPetTypeModel, 30000);
                if (result.Status == ResponseStatus.Success)
                {
                    return true;
                }

                msg = result.GetMessage();
            }
            catch (Exception ex)
            {
                // As in AddPet, msg stays empty when the request throws.
                LoggerFactory.GetLogger().ErrorFormatAsync("新增宠物类型错误:{0}".Localize(), ex.ToString());

            }
            return false;
        }
    }
}
