/*
 * Maps one row of the UserPrintTemplate table: the owner userId, a uid, a numeric print type, a
 * title, the template body as JSON text, and created and updated timestamps. Every property is
 * virtual over a private backing field with no checks, so a subclass can override any accessor.
 * The class is marked [Serializable].
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    ///数据库表(UserPrintTemplate)映射类,代码自动生成，请勿修改
    /// </summary>
    [Serializable]
    public class UserPrintTemplate
    {

        #region Attributes & Properties

        /// <summary>
        ///</summary>
		/// <remarks>
		/// 数据库表属性信息(列名:userId,数据类型:INTEGER,大小:0)
		/// </remarks>
        private long _userId;
        public virtual long UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        /// <summary>
        ///</summary>
		/// <remarks>
		/// 数据库表属性信息(列名:uid,数据类型:INTEGER,大小:0)
		/// </remarks>
        private long _uid;
        public virtual long Uid
        {
            get { return _uid; }
            set { _uid = value; }
        }

        /// <summary>
        ///</summary>
		/// <remarks>
		/// 数据库表属性信息(列名:printType,数据类型:INTEGER,大小:0)
		/// </remarks>
        private long _printType;
        /// <summary>
        /// PrintType is a long, and the values it can take are not defined in this class.
        /// </summary>
        public virtual long PrintType
        {
            get { return _printType; }
            set { _printType = value; }
        }

        /// <summary>
        ///</summary>
		/// <remarks>
		/// 数据库表属性信息(列名:title,数据类型:TEXT,大小:0)
		/// </remarks>
        private string _title;
        public virtual string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        ///</summary>
		/// <remarks>
		/// 数据库表属性信息(列名:jsonData,数据类型:TEXT,大小:0)
		/// </remarks>
        private string _jsonData;
        /// <summary>
        /// The template is kept as raw text. This class never parses it, so parsing is left to
        /// whoever reads it.
        /// </summary>
        public virtual string JsonData
        {
            get { return _jsonData; }
            set { _jsonData = value; }
        }

        /// <summary>
        ///</summary>
		/// <remarks>
		/// 数据库表属性信息(列名:createdDateTime,数据类型:DATETIME,大小:0)
		/// </remarks>
        private DateTime _createdDateTime;
        /// <summary>
        /// Non-nullable DateTime, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public virtual DateTime CreatedDateTime
        {
            get { return _createdDateTime; }
            set { _createdDateTime = value; }
        }

        /// <summary>
        /// Like CreatedDateTime, this is not nullable and defaults to DateTime.MinValue until set.
        /// </summary>
        private DateTime _sysUpdateDatetime;
        public virtual DateTime SysUpdateDatetime
        {
            get { return _sysUpdateDatetime; }
            set { _sysUpdateDatetime = value; }
        }


        #endregion

    }
}
