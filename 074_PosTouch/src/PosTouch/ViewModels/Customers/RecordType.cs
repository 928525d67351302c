/*
 * Customer record kinds with explicit values: nursing 0, vaccine 1.
 */
namespace PosTouch.ViewModels.Customers
{
    public enum RecordType
    {
        NursingRecord=0,//病历记录
        VaccineRecord=1//疫苗记录
    }
}
