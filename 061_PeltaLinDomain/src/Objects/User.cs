/*
 * Mutable user account record with id, login, contact, company, industry, IP, VIP level, creation
 * time and enable flag. Every property is a plain get and set over its backing field with no
 * checks. It does not derive from UserBase, so code that handles Cashier through UserBase cannot
 * take a User.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class User
    {
        private long id;
        public long Id
        {
            get { return id; }
            set { id = value; }
        }

        private string account;
        public string Account
        {
            get { return account; }
            set { account = value; }
        }

        private string password;
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        private string email;
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        private string address;
        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        private string tel;
        public string Tel
        {
            get { return tel; }
            set { tel = value; }
        }

        private string company;
        public string Company
        {
            get { return company; }
            set { company = value; }
        }

        /// <summary>
        /// Industry is a plain string here, whereas DemoAccount uses the IndustryVersion type.
        /// </summary>
        private string industry;
        public string Industry
        {
            get { return industry; }
            set { industry = value; }
        }

        private string ip;
        public string Ip
        {
            get { return ip; }
            set { ip = value; }
        }

        private int vip;
        public int Vip
        {
            get { return vip; }
            set { vip = value; }
        }

        private DateTime createdDatetime;
        public DateTime CreatedDatetime
        {
            get { return createdDatetime; }
            set { createdDatetime = value; }
        }

        /// <summary>
        /// Enable is an int here while UserBase.Enable is a long, so copying UserBase.Enable into
        /// it needs an explicit cast.
        /// </summary>
        private int enable;
        public int Enable
        {
            get { return enable; }
            set { enable = value; }
        }
    }
}
