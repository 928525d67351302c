// The host's order and table records use the Domain's enums under their plain names.
global using PendingOrderState = PeltaLin.Domain.Objects.PendingOrderState;
global using PendingOrderSourceType = PeltaLin.Domain.Objects.PendingOrderSourceType;
global using DishesStatus = PeltaLin.Domain.Objects.DishesStatus;
global using TableInStatus = PeltaLin.Domain.Objects.TableInStatus;
