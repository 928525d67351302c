/*
 * Names a client process. Equals and GetHashCode use processName alone, so list lookups and hash
 * sets treat entries with the same name but different paths as one.
 */
namespace PeltaLin.Domain.Objects
{
    public class ClientProcess
    {
        /// <summary>
        /// 进程名称
        /// </summary>
        public string processName { get; set; }

        /// <summary>
        /// 进程路径(可为空)
        /// </summary>
        public string processPath { get; set; }

        /// <summary>
        /// Returns true only for another ClientProcess whose processName is equal under ordinal
        /// string comparison. Two null names also count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is ClientProcess))
            {
                return false;
            }
            ClientProcess checkObj = (ClientProcess)obj;
            if (checkObj.processName == this.processName)
            {
                return true;

            }

            return false;


        }

        /// <summary>
        /// A null name hashes to -1, which is consistent with Equals treating two null names as
        /// equal.
        /// </summary>
        public override int GetHashCode()
        {
            if(this.processName != null)
            {
                return this.processName.GetHashCode();

            }

            return -1;
        }
    }


}
