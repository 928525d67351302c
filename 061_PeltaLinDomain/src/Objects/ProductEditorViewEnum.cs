/*
 * Product editor layouts for each business mode; zero, the default, is Fresh.
 */
namespace PeltaLin.Domain.Objects
{
    public enum ProductEditorViewEnum
    {
        //生鲜模式用
        Fresh=0,
        //餐饮模式用
        Catering=1,
        //宠物模式用
        Pet=2
    }
}
