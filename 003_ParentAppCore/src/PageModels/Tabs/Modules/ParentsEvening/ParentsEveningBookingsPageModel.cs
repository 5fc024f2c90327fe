/*
 * Drives a screen listing a parents' evening's booked and still-outstanding teacher appointments,
 * with booking, cancelling, messaging and quick booking. ApplyQueryAttributes supplies
 * ParentsEvening, which InitializeAsync needs in order to refresh school settings, rebuild
 * ParentsEveningBookings, decide whether quick booking is offered and start background photo
 * downloads. Per-row actions go through DisplayOptionsAsync, which remembers the tapped row in
 * _parentsEveningBooking and opens a bottom sheet; the sheet's buttons come back as string
 * messages to the handler registered in InitializeAsync. QuickBookAsync works in two steps
 * switched by IsQuickBookSessionsVisible, and every successful booking or cancellation reruns
 * InitializeAsyncCommand to reload the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Diary;
using ParentApp.Core.Contracts.DataServices.Framework;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.ParentsEvening;
using ParentApp.Core.Models.WebServices.Diary;
using ParentApp.Core.Models.WebServices.Framework.Person;
using ParentApp.Core.ViewModels.ParentsEvening;
using IBottomSheetService = AppFramework.Core.Contracts.AppServices.IBottomSheetService;

namespace ParentApp.Core.PageModels.Tabs.Modules.ParentsEvening;

public partial class ParentsEveningBookingsPageModel
    : PageModelBase
{
    /// <summary>
    /// Services are assigned once in the constructor and shared by the initial load, the messenger
    /// handler and every command.
    /// </summary>
    readonly IPageService _pageService;
    readonly IBottomSheetService _bottomSheetService;
    readonly IAppEnvironment _appEnvironment;
    readonly IParentsEveningDataServices _parentsEveningDataServices;
    readonly IPersonDataServices _personDataServices;

    /// <summary>
    /// Set from navigation in ApplyQueryAttributes and read by almost every method, so it must be
    /// assigned before InitializeAsync or any command runs.
    /// </summary>
    private ParentsEveningDTO parentsEvening;

    public ParentsEveningDTO ParentsEvening
    {
        get => parentsEvening;
        set
        {
            if (Equals(parentsEvening, value))
                return;
            parentsEvening = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Holds the slots offered in the second quick-book step; it is replaced with a filtered result
    /// on search and cleared after confirming or when nothing was selected.
    /// </summary>
    private ObservableCollection<PEQuickBookAppointmentDTO> _quickBookAppointments;

    public ObservableCollection<PEQuickBookAppointmentDTO> QuickBookAppointments
    {
        get => _quickBookAppointments;
        set
        {
            if (Equals(_quickBookAppointments, value))
                return;
            _quickBookAppointments = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// A new collection is assigned on each InitializeAsync, so a reload replaces the whole list
    /// instead of appending to the previous one.
    /// </summary>
    private ObservableCollection<ParentsEveningBooking> _parentsEveningBookings;

    public ObservableCollection<ParentsEveningBooking> ParentsEveningBookings
    {
        get => _parentsEveningBookings;
        set
        {
            if (Equals(_parentsEveningBookings, value))
                return;
            _parentsEveningBookings = value;
            OnPropertyChanged();
        }
    }

    private bool isQuickBookVisible = false;

    public bool IsQuickBookVisible
    {
        get => isQuickBookVisible;
        set
        {
            if (isQuickBookVisible == value)
                return;

            isQuickBookVisible = value;

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Has no backing field, so the IsQuickBookSessionsVisible setter raises its change
    /// notification explicitly.
    /// </summary>
    public string QuickBookButtonTitle
    {
        get => IsQuickBookSessionsVisible ? "Confirm & Book" : "Book All Now"; 
    }

    /// <summary>
    /// False means the next QuickBookAsync call asks for a start time; true means it books the
    /// selected slots.
    /// </summary>
    private bool isQuickBookSessionsVisible = false;

    public bool IsQuickBookSessionsVisible
    {
        get => isQuickBookSessionsVisible;
        set
        {
            if (isQuickBookSessionsVisible == value)
                return;

            isQuickBookSessionsVisible = value;

            OnPropertyChanged(nameof(QuickBookButtonTitle));
            OnPropertyChanged();
        }
    }

    public ParentsEveningBookingsPageModel(
        IPageService pageService,
        IBottomSheetService bottomSheetService,
        IAppEnvironment appEnvironment,
        IParentsEveningDataServices parentsEveningDataServices,
        IPersonDataServices personDataServices)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;
        _bottomSheetService = bottomSheetService;
        _parentsEveningDataServices = parentsEveningDataServices;
        _personDataServices = personDataServices;

        // Created up front so QuickBookAsync can filter and clear it even before any slot search
        // has run.
        QuickBookAppointments = new ObservableCollection<PEQuickBookAppointmentDTO>();
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Expects the navigation query to carry the evening under the "parentsEvening" key.
        ParentsEvening = (ParentsEveningDTO)query["parentsEvening"];
    }

    public override async Task InitializeAsync()
    {
        // InitializeAsync runs again after every booking or cancellation, and
        // WeakReferenceMessenger throws when the same recipient registers twice for one message
        // type, so registration happens only once until StopAsync unregisters.
        if (!WeakReferenceMessenger.Default.IsRegistered<string>(this))
        {
            WeakReferenceMessenger.Default.Register<ParentsEveningBookingsPageModel, string>(
                this,
                async (r, m) =>
                {
                    // The bottom sheet reports taps as plain strings, and each branch first
                    // dismisses the sheet before acting on the row stored by DisplayOptionsAsync.
                    if (m.Equals("BookingOptionsView_OnMessageTeacherTapped"))
                    {
                        await _bottomSheetService.DismissAsync();
                        await r.MessageTeacherAsync(_parentsEveningBooking);
                    }
                    else if (m.Equals("BookingOptionsView_OnCancelBookingTapped"))
                    {
                        await _bottomSheetService.DismissAsync();

                        // Returns true only when the user picks "Confirm"; any other choice leaves
                        // the booking untouched.
                        var result = await r._pageService.DisplayAlert(
                            "Cancel Booking",
                            $"Are you sure about cancel meeting with {_parentsEveningBooking.StaffName}",
                            "Confirm",
                            "Cancel",
                            AlertType.Warning,
                            "calendar_clock_regular_r500.png");

                        if (result)
                        {
                            try
                            {
                                // Deletes by AppointmentId and then reloads; if the delete throws,
                                // the error is logged and the list is not reloaded.
                                await r.IsBusyFor(async () => await r._parentsEveningDataServices.DeleteTimeSlotAsync(_parentsEveningBooking.AppointmentId));
                                await r.InitializeAsyncCommand.ExecuteAsync(null);
                            }
                            catch (Exception ex)
                            {
                                LogException(ex);
                            }
                        }
                    }
                    else if (m.Equals("BookingOptionsView_OnCancelTapped"))
                    {
                        await _bottomSheetService.DismissAsync();
                    }
                });
        }

        try
        {
            // Refreshed first so the two school flags read below reflect current settings.
            await _appEnvironment.SchoolConfiguration.RefreshAsync();
        
            // One response carries booked Appointments, OutstandingAppointments and Table2, whose
            // first row supplies the evening ID for every row built below.
            var bookingsData = await _parentsEveningDataServices.FindAppointmentsAsync(ParentsEvening.ParentsEveningID);
            var isMessagingEnabled = _appEnvironment.SchoolConfiguration.QUALEDORParentsEveningSettingsAllowParentTeacherCommunication;
            var isPersonPhotoVisible = _appEnvironment.SchoolConfiguration.QUALEDORClassListPanelPopupAllowParentViewStaffPhotos;
        
            ParentsEveningBookings = new ObservableCollection<ParentsEveningBooking>();
        
            foreach (var appointment in bookingsData.Appointments)
            {
                // Booked rows carry their AppointmentId for cancelling. The options button shows
                // if messaging is on or the deadline is open: messaging off and deadline passed
                // gives false, messaging off and deadline open gives true.
                ParentsEveningBookings.Add(new ParentsEveningBooking
                {
                    ParentsEveningId = bookingsData.Table2.First().ParentsEveningID,
                    AppointmentId = appointment.ParentsEveningAppointmentID,
                    StaffName = appointment.EmployeeName,
                    StaffId = appointment.EmployeeID,
                    Subject = appointment.Description,
                    Location = appointment.Location,
                    AppointmentDate = appointment.AppointmentDate,
                    IsBooked = true,
                    IsMessagingEnabled = isMessagingEnabled,
                    IsOptionsButtonVisible = isMessagingEnabled || !ParentsEvening.IsDeadlinePassed,
                    IsParentsEveningViewOnly = ParentsEvening.IsViewOnly,
                    IsPersonPhotoVisible = isPersonPhotoVisible
                });
            }
        
            // Outstanding teachers are listed only before the deadline. Their rows have no
            // appointment, so Location is empty, AppointmentDate is DateTime.MinValue and
            // SubjectId comes from CollectionID for BookTimeSlotAsync.
            if (ParentsEvening.IsDeadlinePassed == false)
            {
                foreach (var outstandingAppointment in bookingsData.OutstandingAppointments)
                {
                    if (outstandingAppointment.IsOutstanding)
                    {
                        ParentsEveningBookings.Add(new ParentsEveningBooking
                        {
                            ParentsEveningId = bookingsData.Table2.First().ParentsEveningID,
                            StaffName = outstandingAppointment.EmployeeName,
                            StaffId = outstandingAppointment.EmployeeID,
                            Subject = outstandingAppointment.SubjectDescription,
                            SubjectId = outstandingAppointment.CollectionID,
                            Location = "",
                            AppointmentDate = DateTime.MinValue,
                            IsBooked = false,
                            IsMessagingEnabled = isMessagingEnabled,
                            IsOptionsButtonVisible = isMessagingEnabled || !ParentsEvening.IsDeadlinePassed,
                            IsParentsEveningViewOnly = ParentsEvening.IsViewOnly
                        });
                    }
                }
            }
        
            // Quick booking is offered only if at least one unbooked row exists and the evening is
            // neither past its deadline nor view-only.
            var quickBook = ParentsEveningBookings.FirstOrDefault(b => !b.IsBooked);

            IsQuickBookVisible = quickBook != null && !ParentsEvening.IsDeadlinePassed && !ParentsEvening.IsViewOnly;

            // Not awaited, so the list shows at once and photos fill in as each one downloads;
            // failures are only logged.
            DownloadPhotos().SafeFireAndForget((ex) => LogException(ex));
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }

    public override Task StopAsync()
    {
        // Removes the handler registered in InitializeAsync so the next InitializeAsync can
        // register it again.
        WeakReferenceMessenger.Default.Unregister<string>(this);
        return base.StopAsync();
    }

    private async Task DownloadPhotos()
    {
        // Downloads run one at a time, and a failure for one staff member is logged without
        // stopping the rest.
        foreach (var booking in ParentsEveningBookings)
        {
            try
            {
                var personPhoto = await _personDataServices.GetPersonRawPhotoAsync(booking.StaffId);
                // The factory wraps the downloaded bytes in a fresh MemoryStream each time the
                // image source reads it.
                booking.PersonPhoto = ImageSource.FromStream(() => new MemoryStream(personPhoto));
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }
    }

    /// <summary>
    /// Bound as MessageTeacherCommand and also called directly by the messenger handler for the
    /// sheet's message option.
    /// </summary>
    [RelayCommand]
    async Task MessageTeacherAsync(ParentsEveningBooking parentsEveningBooking)
    {
        try
        {
            ConversationResponseDTO conversationResponseDTO = null;

            await this.IsBusyFor(async () => conversationResponseDTO = await _personDataServices.FindConversations());

            // Looks for an existing conversation whose RecipientID matches the row's staff ID.
            var conversation = conversationResponseDTO.Conversations.FirstOrDefault(c => c.RecipientID == parentsEveningBooking.StaffId);

            // Both branches navigate to the same messaging route under the "Data" key, passing the
            // found conversation or, when none exists, the booking row itself.
            if (conversation != null)
            {
                var parameters = new Dictionary<string, object>
                {
                    { "Data", conversation }
                };

                await _pageService.NavigateToAsync("/" + BRANELORNavigationRoute.Messaging, parameters);
            }
            else
            {
                var parameters = new Dictionary<string, object>
                {
                    { "Data", parentsEveningBooking }
                };

                await _pageService.NavigateToAsync("/" + BRANELORNavigationRoute.Messaging, parameters);
            }
        }
        catch (Exception ex)
        {
            // Failures here go to the console rather than LogException.
            System.Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// The row whose options sheet was opened last; the messenger handler reads it when a sheet
    /// button is tapped.
    /// </summary>
    ParentsEveningBooking _parentsEveningBooking;

    [RelayCommand]
    async Task DisplayOptionsAsync(ParentsEveningBooking parentsEveningBooking)
    {
        _parentsEveningBooking = parentsEveningBooking;

        // Cancelling is hidden once the deadline has passed or the evening is view-only; messaging
        // follows the school setting alone.
        var isCancelBookingHidden = ParentsEvening.IsDeadlinePassed || ParentsEvening.IsViewOnly;
        var isMessagingEnabled = _appEnvironment.SchoolConfiguration.QUALEDORParentsEveningSettingsAllowParentTeacherCommunication;

         // The callback configures the sheet's view model before it appears; the user's choice
         // returns as a message, not as this method's result.
         await _bottomSheetService.ShowBottomSheetAsync<BookingOptionsViewModel>(viewModel =>
         {
             viewModel.IsCancelBookingVisible = !isCancelBookingHidden;
             viewModel.IsMessagingVisible = isMessagingEnabled;
             return Task.CompletedTask;
         });
    }

    [RelayCommand]
    async Task QuickBookAsync()
    {
        // Second step: submit every slot the user toggled on in QuickBookSessionTappedAsync.
        if (IsQuickBookSessionsVisible)
        {
            var bookings = new List<PEQuickBookRequestDTO>();
        
            var bookAppointments = QuickBookAppointments.Where(i => i.IsSelected).ToList();
        
            // With nothing selected, it leaves confirm mode without calling the service.
            if (bookAppointments.Count == 0)
            {
                IsQuickBookSessionsVisible = false;
                QuickBookAppointments.Clear();
        
                return;
            }
        
            foreach (var quickBookAppointment in bookAppointments)
            {
                var bookData = new PEQuickBookRequestDTO
                {
                    parentsEveningID = ParentsEvening.ParentsEveningID,
                    appointmentDate = quickBookAppointment.AppointmentDate,
                    description = quickBookAppointment.Description,
                    employeeID = quickBookAppointment.EmployeeID,
                    subjectID = quickBookAppointment.SubjectID
                };
        
                bookings.Add(bookData);
            }
        
            try
            {
                // A failed save is logged, but the state reset and the reload below still run.
                await this.IsBusyFor(async () => await _parentsEveningDataServices.AutoBookSaveTimeSlotsAsync(bookings));
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        
            IsQuickBookSessionsVisible = false;
            QuickBookAppointments.Clear();
        
            await InitializeAsyncCommand.ExecuteAsync(null);
        
            return;
        }

        // First step: list 15-minute start times on the evening's date. The loop yields 96 times
        // from 00:00 to 23:45; with StartDate 18:00 and EndDate 20:00 the filter leaves 18:00 to
        // 19:45.
        var dates = new List<DateTime>();

        var startTime = new DateTime(ParentsEvening.StartDate.Year, ParentsEvening.StartDate.Month, ParentsEvening.StartDate.Day, 0, 0, 0);
        var endTime = new DateTime(ParentsEvening.StartDate.Year, ParentsEvening.StartDate.Month, ParentsEvening.StartDate.Day, 23, 59, 59);

        for (var time = startTime; time < endTime; time = time.AddMinutes(15))
        {
            dates.Add(time);
        }

        // Times are compared with the full StartDate, so a start of 18:10 makes 18:15 the first
        // choice, and times after midnight are never offered.
        dates = dates.Where(dt => dt >= ParentsEvening.StartDate && dt < ParentsEvening.EndDate).ToList();

        var tasks = dates.Select(t => t.ToString("HH:mm")).ToList();

        // A null or empty result means the picker closed without a choice.
        var taskString = (string)await _pageService.DisplaySheetSingleSelection(tasks);

        if (string.IsNullOrEmpty(taskString))
            return;

        // The "HH:mm" label is split back into hour and minute strings, e.g. "18:30" gives "18"
        // and "30".
        var split = taskString.Split(':');

        try
        {
            ICollection<PEQuickBookAppointmentDTO> result = null;

            await this.IsBusyFor(async () => result = await _parentsEveningDataServices.AutoBookFindSlotsAsync(ParentsEvening.ParentsEveningID, split[0], split[1]));

            if (result is null || result.Count < 1)
            {
                await _pageService.DisplayAlert("", "No available time slot!!!");

                return;
            }

            // Only slots marked available are kept, and the method switches to confirm mode, which
            // changes the button title to "Confirm & Book".
            QuickBookAppointments =
                result
                    .Where(i => i.IsAvailable)
                    .ToObservableCollection();

            IsQuickBookSessionsVisible = true;
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }

    [RelayCommand]
    async Task QuickBookSessionTappedAsync(PEQuickBookAppointmentDTO appointmentDTO)
    {
        // Only flips the flag; QuickBookAsync reads IsSelected when the user confirms.
        appointmentDTO.IsSelected = !appointmentDTO.IsSelected;
    }

    /// <summary>
    /// Books one outstanding row: loads that teacher's slots, lets the user pick one, saves it and
    /// reloads.
    /// </summary>
    [RelayCommand]
    async Task BookTimeSlotAsync(ParentsEveningBooking parentsEveningBooking)
    {
        try
        {
            List<PETimeSlotDTO> timeSlots = null;

            await this.IsBusyFor(async () =>
            {
                var timeSlotsResult = await _parentsEveningDataServices.FindTimeSlotsAsync(
                    parentsEveningBooking.ParentsEveningId,
                    parentsEveningBooking.StaffId);

                timeSlots = timeSlotsResult.ToList();
            });

            // A slot is offered only if it is available and not already booked.
            var availableTimeSlots = timeSlots.Where(t => t.IsAvailable && t.IsBooked == false).ToList();

            if (availableTimeSlots.Count == 0)
            {
                await _pageService.DisplayAlert("", "No available time slot!!!");

                return;
            }

            // The picker shows each slot's AppointmentDateFormatted text and returns the chosen
            // slot, or null when dismissed.
            var selection = await _pageService.DisplaySheetSingleSelection(availableTimeSlots, "AppointmentDateFormatted") as PETimeSlotDTO;

            if (selection is not null)
            {
                // The request pairs the chosen slot time with the row's subject, staff, evening
                // and SubjectId.
                var request = new PEBookRequestDTO
                {
                    appointmentDate = selection.AppointmentDate,
                    description = parentsEveningBooking.Subject,
                    employeeID = parentsEveningBooking.StaffId,
                    parentsEveningID = parentsEveningBooking.ParentsEveningId,
                    subjectID = parentsEveningBooking.SubjectId,
                };

                try
                {
                    await this.IsBusyFor(async () => await _parentsEveningDataServices.BookTimeSlotAsync(request));

                    // Reloads so the row appears as booked with its new time.
                    await InitializeAsyncCommand.ExecuteAsync(null);
                }
                catch (Exception ex)
                {
                    LogException(ex);
                }
            }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }
}
