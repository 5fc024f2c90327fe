/*
 * Two bindable flags that set whether the booking options show a cancel-booking action and a
 * messaging action.
 */
using AppFramework.Core.Contracts.AppServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ParentApp.Core.ViewModels.ParentsEvening;

public partial class BookingOptionsViewModel : ObservableObject
{
    [ObservableProperty]
    private bool _isCancelBookingVisible;

    [ObservableProperty]
    private bool _isMessagingVisible;  
}
