namespace PeltaLin.Domain.Objects;

using System;

/// <summary>
/// 时段菜单的切换
/// </summary>
public class PeriodTimeMenuChangedEventArgs : EventArgs
{
}
