/*
 * Holds an access token with its expiry time, a refresh token, a device number and a user id. Each
 * value is a plain get/set property over a private field, with no validation, no defaults beyond
 * the type defaults and no checks between values.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class StoreApiToken
    {
        private string accessToken;

        private DateTime accessTokenExpiresAt;

        private string deviceNumber;

        private string refreshToken;

        private int userId;

        public string AccessToken
        {
            get
            {
                return accessToken;
            }
            set
            {
                accessToken = value;
            }
        }

        /// <summary>
        /// Nothing here compares this value with the clock or sets its DateTimeKind, so whoever
        /// assigns it decides whether it is local or UTC time.
        /// </summary>
        public DateTime AccessTokenExpiresAt
        {
            get
            {
                return accessTokenExpiresAt;
            }
            set
            {
                accessTokenExpiresAt = value;
            }
        }

        public string DeviceNumber
        {
            get
            {
                return deviceNumber;
            }
            set
            {
                deviceNumber = value;
            }
        }

        public string RefreshToken
        {
            get
            {
                return refreshToken;
            }
            set
            {
                refreshToken = value;
            }
        }

        public int UserId
        {
            get
            {
                return userId;
            }
            set
            {
                userId = value;
            }
        }
    }
}
