/*
 * Holds one access-token record and builds it from a database row.
 */
using System;
using System.Data;

namespace PeltaLin.HostExtension.Objects
{
    public class AccessToken
    {
        public long id { get; set; }

        public string accessToken1 { get; set; }

        public DateTime? accessTokenExpiresAt { get; set; }

        public string deviceNumber { get; set; }

        public long userId { get; set; }

        /// <summary>
        /// Reads the id, accessToken, deviceNumber and userId columns through GetValue;
        /// accessTokenExpiresAt is not read here, so it stays null.
        /// </summary>
        public static AccessToken Create(DataRow row)
        {
            return new AccessToken()
            {
                id = row.GetValue<long>("id"),
                accessToken1 = row.GetValue<string>("accessToken"),
                deviceNumber = row.GetValue<string>("deviceNumber"),
                userId = row.GetValue<long>("userId")
            };
        }
    }
}
