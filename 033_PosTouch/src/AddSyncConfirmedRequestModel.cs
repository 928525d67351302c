/*
 * Request body that copies account and password from an Owner and adds a device number and a list
 * of entity keys; the list is stored by reference, not copied, so later changes to it show up
 * here.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class AddSyncConfirmedRequestModel : BaseApiModel
    {
        public AddSyncConfirmedRequestModel() { }
        public AddSyncConfirmedRequestModel(Owner user, string _deviceNumber, List<string> _entityKeys)
        {
            account = user.Account;
            password = user.Password;
            deviceNumber = _deviceNumber;
            entityKeys = _entityKeys;
        }
        public List<string> entityKeys { get; set; }
        public string deviceNumber { get; set;  }
    }
}
