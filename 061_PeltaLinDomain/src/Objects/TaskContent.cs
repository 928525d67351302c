/*
 * Keeps timed tasks in a list ordered by start time. AddTask and RemoveTask register or unregister
 * the task's action before they change the list, and they skip entries whose Task is null.
 * GetNextTask sorts the list and points Current at the earliest task that has not yet run.
 */
using System;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class TaskCollection : List<TaskContent>
    {
        /// <summary>
        /// Sorts in place by StartTime, then sets Current to the first entry whose IsExcuted is
        /// false and returns true. It returns false for an empty list, when every task has run, or
        /// after logging an exception, and in those cases Current keeps its previous value.
        /// </summary>
        public bool GetNextTask()
        {
            try
            {
                if (this.Count > 0)
                {
                    // List.Sort is not stable, so tasks with equal start times may swap order
                    // between calls.
                    this.Sort((x, y) => x.CompareTo(y));
                    foreach (var task in this)
                    {
                        if (!task.IsExcuted)
                        {
                            Current = task;
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().Error(e.ToString());
                return false;
            }
        }

        public TaskContent Current { get; set; }//当前

        /// <summary>
        /// 添加任务内容
        /// </summary>
        /// <param name="taskContent"></param>
        public void AddTask(TaskContent taskContent)
        {
            if (taskContent != null && taskContent.Task != null)
            {
                taskContent.Task.AddAction();
                this.Add(taskContent);
            }
        }

        /// <summary>
        /// 移除任务内容
        /// </summary>
        /// <param name="taskContent"></param>
        public void RemoveTask(TaskContent taskContent)
        {
            if (taskContent != null && taskContent.Task != null)
            {
                taskContent.Task.RemoveAction();
                this.Remove(taskContent);
            }
        }

    }

    /// <summary>
    /// 任务内容
    /// </summary>
    [Serializable]
    public class TaskContent : IComparable<TaskContent>
    {
        /// <summary>
        /// 任务开始时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 任务
        /// </summary>
        public ITimedTask Task { get; set; }

        /// <summary>
        /// 是否执行过任务
        /// </summary>
        public bool IsExcuted { get; set; }

        /// <summary>
        /// 商品Uid
        /// </summary>
        public long ProductUid { get; set; }

        /// <summary>
        /// 自定义ID
        /// </summary>
        public string UId { get; set; }

        /// <summary>
        /// Compares by StartTime only, so earlier tasks sort first; if the comparison throws, both
        /// ids and times are logged and 0 is returned, so the pair counts as equal.
        /// </summary>
        public int CompareTo(TaskContent obj)
        {
            TaskContent taskContent = obj as TaskContent;
            
            try
            {
                return this.StartTime.CompareTo(taskContent.StartTime);
            }
            catch (Exception ex)
            {

                LoggerFactory.GetLogger().Info("当前数据id：" + this.UId + "开始时间：" + this.StartTime);

                LoggerFactory.GetLogger().Info("比较数据id：" + taskContent.UId  + "开始时间：" + taskContent.StartTime);
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
                return 0;
            }
        }
    }
}
