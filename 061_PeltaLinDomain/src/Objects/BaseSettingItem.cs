/*
 * A setting item that reads and saves its value through an optional persistence handler, with an
 * optional display converter translating between stored and shown forms.
 */
namespace PeltaLin.Domain.Objects
{
    public class BaseSettingItem : ISettingItem
    {
        public SettingId Id { get; set; }
        public string Caption { get; set; }
        public ISettingGroup Parent { get; set; }
        public IRootItem RootItem { get; set; }
        public IElementControl Element { get; set; }
        public IItemActionHandler ActionHandler { get; set; }
        public int SortNumber { get; set; }

        public IPersistenceHandler PersistenceHandler { get; set; }

        public IDispalyValueConverter DispalyValueConverter { get; set; }

        /// <summary>
        /// Gets the raw value from the persistence handler, then passes it through ConvertTo when a
        /// converter is set. With no handler the result is null, and the converter is never
        /// consulted.
        /// </summary>
        public virtual object GetValue()
        {
            if (PersistenceHandler == null)
                return null;

            var rawValue= PersistenceHandler.GetValue(this);
            if (DispalyValueConverter == null)
                return rawValue;
            else
                return DispalyValueConverter.ConvertTo(this,rawValue);
        }

        /// <summary>
        /// Works in the reverse order of GetValue: the shown value goes through ConvertFrom before
        /// the handler stores it. With no handler nothing is converted or saved, and false is
        /// returned with a message.
        /// </summary>
        public virtual bool OnSave(object data, out string msg)
        {
            if (PersistenceHandler == null)
            {
                msg = "未初始化持久化！";
                return false;
            }

            var convertresult = data;
            if (DispalyValueConverter != null)
            {
                convertresult = DispalyValueConverter.ConvertFrom(this,data);
            }
            return PersistenceHandler.OnSave(this, convertresult, out msg);
        }
    }
}
