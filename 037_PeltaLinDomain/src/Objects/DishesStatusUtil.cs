/*
 * Maps each DishesStatus value to a fixed Chinese display label through a switch, returning an
 * empty string for unlisted values.
 */
namespace PeltaLin.Domain.Objects
{
    public class DishesStatusUtil
    {
        public static string SwitchDishesStatusName(DishesStatus status)
        {
            switch (status)
            {
                case DishesStatus.Normal: return "叫起";
                case DishesStatus.DelayedProduction: return "等叫";
                case DishesStatus.UrgentProduction: return "加急";
                case DishesStatus.InProduction: return "制作中";
                case DishesStatus.ServeOfFood: return "已上菜";
                case DishesStatus.RePrint: return "重印";
                // Any value without a case, including an undefined number cast to DishesStatus,
                // yields an empty label rather than an exception.
                default: return string.Empty;
            }
        }
    }
}
