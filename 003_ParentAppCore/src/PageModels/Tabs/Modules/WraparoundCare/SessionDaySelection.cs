/*
 * Holds one chosen session day as bindable state: a charges object, a schedule id, a date and a
 * cost. Each setter returns early when the new value equals the stored one; otherwise it stores
 * the value and raises PropertyChanged with that property's name, so listeners only hear about
 * real changes.
 */
using System.ComponentModel;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;

namespace ParentApp.Core.PageModels.Tabs.Modules.WraparoundCare;

public class SessionDaySelection : INotifyPropertyChanged
{
    private ClubChargesDTO? _clubChargesDTO;
    private int _clubScheduleId;
    private DateTime _selectedDate;
    private decimal _sessionCost;

    public ClubChargesDTO? ClubChargesDTO
    {
        get => _clubChargesDTO;
        set
        {
            // The static Equals accepts null on either side; it compares by reference unless
            // ClubChargesDTO overrides Equals, so a new but identical object still raises the
            // event.
            if (Equals(_clubChargesDTO, value))
            {
                return;
            }
            _clubChargesDTO = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ClubChargesDTO)));
        }
    }

    public int ClubScheduleId
    {
        get => _clubScheduleId;
        set
        {
            if (_clubScheduleId == value)
            {
                return;
            }
            _clubScheduleId = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ClubScheduleId)));
        }
    }

    public DateTime SelectedDate
    {
        get => _selectedDate;
        set
        {
            // DateTime equality compares ticks only and ignores Kind, so a value differing only in
            // Kind raises nothing.
            if (DateTime.Equals(_selectedDate, value))
            {
                return;
            }
            _selectedDate = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedDate)));
        }
    }

    public decimal SessionCost
    {
        get => _sessionCost;
        set
        {
            if (decimal.Equals(_sessionCost, value))
            {
                return;
            }
            _sessionCost = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SessionCost)));
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
    {
        // With no subscribers the event is null and the call is skipped.
        PropertyChanged?.Invoke(this, eventArgs);
    }
}
