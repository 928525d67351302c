/*
 * A remote service named "SettingService" whose only method returns two fixed print settings, one
 * Serial and one USB. Both use the given printer name as their address, and nothing is read from
 * storage.
 */
using System;
using PeltaLin.Comm.Remote;
using PeltaLin.Model;

namespace PeltaLin.Business.Service
{
    public class SettingService : RemoteService
    {
        public SettingService()
            : base("SettingService")
        {
        }

        [RemoteMethod]
        public PrintSettingModel[] GetPrintSetting(string printorName)
        {
            return new PrintSettingModel[]
            {
                new PrintSettingModel()
                {
                    Type = PrintorType.Serial,
                    Address = printorName
                },
                new PrintSettingModel()
                {
                    Type = PrintorType.USB,
                    Address = printorName
                }
            };
        }
    }
}
