/*
 * Keeps a day offset and a chosen date in step. Setting either recomputes the other through the
 * backing field and raises change notifications for both.
 */
using System;
using PeltaLin.Core;

namespace PeltaLin.BeverageDepositModule.ViewModels;

public class DateTimeSelectViewModel : Bindable
{
    private int days;
    private DateTime selectDateTime;

    public DateTimeSelectViewModel(DateTime? dateTime = null)
    {
        // Defaulting to now makes Days start at 0.
        this.SelectDateTime = dateTime ?? DateTime.Now;
    }

    public int Days
    {
        get => days;
        set
        {
            days = value;
            // Keeps the current time of day, shifted by the given days.
            selectDateTime = DateTime.Now.AddDays(value);
            RaiseNotifyPropertyChanged(nameof(Days));
            RaiseNotifyPropertyChanged(nameof(SelectDateTime));
        }
    }

    public DateTime SelectDateTime
    {
        get => selectDateTime;
        set
        {
            selectDateTime = value;
            // Counts from midnight today, so choosing tomorrow 09:00 at 15:00 gives 1 day 9 hours,
            // and Days becomes 1.
            days = (value - DateTime.Now.Date).Days;
            RaiseNotifyPropertyChanged(nameof(SelectDateTime));
            RaiseNotifyPropertyChanged(nameof(Days));
        }
    }
}
