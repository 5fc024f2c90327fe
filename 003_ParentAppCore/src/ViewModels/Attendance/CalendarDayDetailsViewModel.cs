/*
 * Holds one calendar day for a details view: the day, its day type and its list of events, each as
 * a nullable property that views can bind to. Each setter compares the new value with the stored
 * one through the static Equals, which also copes with nulls. On a match it returns early, so
 * PropertyChanged fires only on a real change and carries that property's name.
 */
using System.ComponentModel;
using ParentApp.Core.Models.WebServices.Curriculum;

namespace ParentApp.Core.ViewModels.Attendance;
/// <summary>
/// Calendar day details view model
/// </summary>
public class CalendarDayDetailsViewModel : INotifyPropertyChanged
{
    private CalendarDayDTO? calendarDay;

    public CalendarDayDTO? CalendarDay
    {
        get => calendarDay;
        set
        {
            if (Equals(calendarDay, value)) return;
            calendarDay = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(CalendarDay)));
        }
    }

    private CalendarDayTypeDTO? calendarDayType;

    public CalendarDayTypeDTO? CalendarDayType
    {
        get => calendarDayType;
        set
        {
            if (Equals(calendarDayType, value)) return;
            calendarDayType = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(CalendarDayType)));
        }
    }

    private List<CalendarEventDTO>? calendarEvents;

    public List<CalendarEventDTO>? CalendarEvents
    {
        get => calendarEvents;
        set
        {
            // A List does not override Equals, so this is a reference check. Assigning a new list
            // with the same events still notifies, while changing items inside the current list
            // does not.
            if (Equals(calendarEvents, value)) return;
            calendarEvents = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(CalendarEvents)));
        }
    }

    /// <summary>
    /// Property changed event
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Calendar day details
    /// </summary>
    public CalendarDayDetailsViewModel()
    {
    }

    /// <summary>
    /// On property changed 
    /// </summary>
    /// <param name="eventArgs"></param>
    protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
    {
        PropertyChanged?.Invoke(this, eventArgs);
    }
}
