/*
 * Emits a TSPL PRINT command from Set and Copy, with Set defaulting to 1 and Copy to 0.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelSelfTest : LabelCommand
    {
        public int Set { get; set; }
        public int Copy { get; set; }
        public LabelSelfTest(int set=1,int copy=0)
        {
            this.Set = set;
            this.Copy = copy;
        }
        public override byte[] GetBytes()
        {
            // Copy is added only when positive: Set 2 with Copy 3 gives "PRINT 2,3", while the
            // defaults give "PRINT 1".
            if (this.Copy > 0)
            {
                return Encoding.Default.GetBytes(string.Format("PRINT {0},{1}", this.Set, this.Copy));
            }
            else
            {
                return Encoding.Default.GetBytes(string.Format("PRINT {0}", this.Set));
            }
        }
    }
}
