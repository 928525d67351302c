using PeltaLin.Domain;
using System.Collections.Generic;

namespace PosTouch.P
{
    /// <summary>
    /// Records which held orders and which table a print job was made from; TableUid is null when
    /// no table applies.
    /// </summary>
    public class PrintTaskSourceSnapshot
    {
        public List<long> HangOrderUids
        {
            get;
            set;
        }

        public long? TableUid
        { 
            get;
            set;
        }
    }
}
