/*
 * Holds one row of custom attribute values: a long id, an int userId and four free-text slots,
 * attribute1 to attribute4. Each value sits in a private backing field behind a plain get/set
 * property that does no validation or conversion. The class is marked [Serializable], so instances
 * can go through .NET serialization. Nothing in this class gives the four slots a meaning.
 */
namespace PeltaLin.Domain.Objects 
{
	using System;
	using System.Linq;

#region Codegeneration coming from MDF
	[Serializable]
    public class AttributeCustom
    {
		#region Attributes & Properties
		
		/// <summary>
        ///</summary>
		/// <remarks>
		/// 数据库表属性信息(列名:id,数据类型:INTEGER,大小:0)
		/// </remarks>
        private long _id;
        public long id
        {
			get { return _id;}
			set{ _id = value;}
		}
		
		/// <summary>
        ///</summary>
		/// <remarks>
		/// 数据库表属性信息(列名:userId,数据类型:INTEGER,大小:0)
		/// </remarks>
        private int _userId;
        /// <summary>
        /// userId is an int, so it only holds values up to 2147483647, while id beside it is a
        /// long.
        /// </summary>
        public int userId
        {
			get { return _userId;}
			set{ _userId = value;}
		}
		
		/// <summary>
        ///</summary>
		/// <remarks>
		/// 数据库表属性信息(列名:attribute1,数据类型:TEXT,大小:0)
		/// </remarks>
        private string _attribute1;
        /// <summary>
        /// The text slots accept null, and nothing fills a default, so an unset slot reads back as
        /// null.
        /// </summary>
        public string attribute1
        {
			get { return _attribute1;}
			set{ _attribute1 = value;}
		}
		
		/// <summary>
        ///</summary>
		/// <remarks>
		/// 数据库表属性信息(列名:attribute2,数据类型:TEXT,大小:0)
		/// </remarks>
        private string _attribute2;
        public string attribute2
        {
			get { return _attribute2;}
			set{ _attribute2 = value;}
		}
		
		/// <summary>
        ///</summary>
		/// <remarks>
		/// 数据库表属性信息(列名:attribute3,数据类型:TEXT,大小:0)
		/// </remarks>
        private string _attribute3;
        public string attribute3
        {
			get { return _attribute3;}
			set{ _attribute3 = value;}
		}
		
		/// <summary>
        ///</summary>
		/// <remarks>
		/// 数据库表属性信息(列名:attribute4,数据类型:TEXT,大小:0)
		/// </remarks>
        private string _attribute4;
        public string attribute4
        {
			get { return _attribute4;}
			set{ _attribute4 = value;}
		}
		
		#endregion
		
	}
#endregion
}
