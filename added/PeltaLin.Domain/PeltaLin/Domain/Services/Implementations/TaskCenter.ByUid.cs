namespace PeltaLin.Domain.Services.Implementations
{
    public partial class TaskCenter
    {
        /// <summary>
        /// Removes the queued task with the given uid (TaskContent.UId); an unknown uid changes nothing.
        /// </summary>
        public void RemoveTask(string taskUid)
        {
            lock (tasksSyncLockObject)
            {
                var taskContent = Tasks?.Find(o => o != null && o.UId == taskUid);
                if (taskContent != null)
                {
                    Tasks.RemoveTask(taskContent);
                }
            }
        }
    }
}
