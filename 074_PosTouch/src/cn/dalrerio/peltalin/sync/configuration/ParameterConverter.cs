/*
 * Converts a parameter to a string and back, guided by a type code.
 */
namespace cn.dalrerio.peltalin.sync.configuration
{
    public interface ParameterConverter
    {
        string convertToString(object parameter);

        object convertToObject(string value, string typeCode);
    }
}
