/*
 * Serializable set of account details: account, password, email, address, phone, company,
 * industry, source and an encrypted password. Each value is stored in a private field behind a
 * pass-through property with no checks.
 */
using System;
using System.Management;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class SdkRegister
    {
        /// <summary>
        /// Every member is a string that defaults to null, and null or empty values are accepted as
        /// given.
        /// </summary>
        private string _account;
        private string _password;
        private string _email;
        private string _address;
        private string _tel;
        private string _company;
        private string _industry;
        private string _source;
        /// <summary>
        /// Kept separate from _password. Nothing in this class derives one from the other, so the
        /// caller must set each one.
        /// </summary>
        private string _encryptPassword;

        public string account
        {
            get { return _account; }
            set { _account = value; }
        }
        public string password
        {
            get { return _password; }
            set { _password = value; }
        }
      
        public string email
        {
            get { return _email; }
            set { _email = value; }
        }
        public string address
        {
            get { return _address; }
            set { _address = value; }
        }
        public string tel
        {
            get { return _tel; }
            set { _tel = value; }
        }
        public string company
        {
            get { return _company; }
            set { _company = value; }
        }
        public string industry
        {
            get { return _industry; }
            set { _industry = value; }
        }

        public string source
        {
            get {return _source;}
            set{_source = value;}
        }

        public string encryptPassword
        {
            get { return _encryptPassword; }
            set { _encryptPassword = value; }
        }
    }
}
