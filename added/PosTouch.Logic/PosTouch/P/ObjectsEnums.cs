namespace PosTouch.P
{
    /// <summary>Enums of the print objects the kitchen controller reads.</summary>
    public static class ObjectsEnums
    {
        /// <summary>Print types of a printer rule that print the whole bill (not per dish or category).</summary>
        public enum PrintType
        {
            BillType = 2,
            PrintMethodAllType = 0
        }
    }
}
