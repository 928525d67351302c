/*
 * Holds the token data returned by sign-in and refresh calls. UserServices stores AccessToken and
 * RefreshToken as settings after a successful sign-in, while RefreshAccessToken stores only the
 * new AccessToken. Without JsonProperty attributes, the properties map by their own names, and
 * none of them has logic beyond its backing field.
 */
using Newtonsoft.Json;
using System;

namespace PeltaLin
{
    internal class StoreApiToken
    {
        private string accessToken;
        private DateTime accessTokenExpiresAt;
        private string deviceNumber;
        private string refreshToken;
        private int userId;


        public string AccessToken
        {
            get { return accessToken; }
            set { accessToken = value; }
        }

        public DateTime AccessTokenExpiresAt
        {
            get { return accessTokenExpiresAt; }
            set { accessTokenExpiresAt = value; }
        }

        
        public string DeviceNumber
        {
            get { return deviceNumber; }
            set { deviceNumber = value; }
        }

        public string RefreshToken
        {
            get { return refreshToken; }
            set { refreshToken = value; }
        }

        
        public int UserId
        {
            get { return userId; }
            set { userId = value; }
        }
    }
}
