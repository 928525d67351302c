namespace PosTouch.P
{
    /// <summary>
    /// How a kitchen printer's rule lays an order's dishes out, as the kitchen controller reads the rule's
    /// print type: 1 one ticket per dish, 2 all dishes on one ticket, 3 one ticket per category (other
    /// values: one line ticket per dish item).
    /// </summary>
    public enum RuleDishes
    {
        OneDishesPerSheetPerDining = 1,
        AllDishesPerSheet = 2,
        CategoryPerSheet = 3
    }
}
