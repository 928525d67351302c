/*
 * Records an occupied table: a generated id, the table id, head count, start time, remark, state
 * code and an optional guide list string.
 */
using System;

using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class UsingTable
    {
        public UsingTable()
        {
        }

        /// <summary>
        /// Generates a new Id and stamps StartTime with local DateTime.Now, so two instances built
        /// from the same inputs differ in both; TableState stays 0.
        /// </summary>
        public UsingTable(long tableUId, int peopelMeals, string remark)
        {
            Id = UIdGenerator.CreateNew();
            TableUId = tableUId;
            PeopelMeals = peopelMeals;
            StartTime = DateTime.Now;
            Remark = remark;
        }

		/// <summary>
		/// Same as the three-argument constructor plus GuiderListStr. The parameterless constructor
		/// instead leaves Id at 0 and StartTime at DateTime.MinValue.
		/// </summary>
		public UsingTable(long tableUId, int peopelMeals, string remark,string guiderListStr)
		{
			Id = UIdGenerator.CreateNew();
			TableUId = tableUId;
			PeopelMeals = peopelMeals;
			StartTime = DateTime.Now;
			Remark = remark;
			GuiderListStr = guiderListStr;
		}
		public long Id
        {
            get;
            set;
        }

        public long TableUId
        {
            get;
            set;
        }

        public int PeopelMeals
        {
            get;
            set;
        }

        public DateTime StartTime
        {
            get;
            set;
        }

        public string Remark
        {
            get;
            set;
        }
        /// <summary>
        /// 台桌状态：
        /// 0 	正常占用
        /// 1 	挂单占用
        /// 2 	消费未结，支持加菜
        /// 3 	消费未结，暂停加菜不允许取号加菜（还可足疗）
        /// </summary>
        public int TableState
        {
            get;
            set;
        }

		public string GuiderListStr
		{
			set;
			get;
		}
	}
}
