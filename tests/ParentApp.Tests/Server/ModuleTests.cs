/*
 * Drives the data services that write to the school's records: club bookings and waiting lists,
 * wraparound sessions, dinner choices, parents' evening slots, documents and contact details. Each
 * test reads every change back through the same services. Each test gets its own server. Tests
 * whose results depend on the day pin the server's date to the Monday field before their first
 * call, so schedules and menus fall in a known week.
 */
using ParentApp.Core.Contracts.DataServices.Diary;
using ParentApp.Core.Contracts.DataServices.Dinner;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Models.Dinner;
using ParentApp.Core.Models.WebServices.Diary;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;

namespace ParentApp.Tests.Server;

/// <summary>The modules that change the school's data, through the app's data services.</summary>
public class ModuleTests
{
    /// <summary>
    /// Set as the server's today in three tests. AddDays(2) gives the Wednesday whose menu is
    /// chosen, and AddDays(6) gives the Sunday that ends the menu window.
    /// </summary>
    private static readonly DateTime Monday = new(2026, 12, 14);

    [Fact]
    public async Task AFullClubOffersItsWaitingList()
    {
        await using var app = await SchoolServerApp.SamAsync();
        var clubs = app.Get<IClubsTripsDataServices>();

        var available = await clubs.GetAvailableClubsTripsAsync(BRANELORGroupType.Clubs);
        // Expected to fail because the club is full, which leads to the waiting-list call next.
        Assert.False(await clubs.CheckAndPlaceClubBasketReservationAsync(403));
        Assert.True(await clubs.AddToClubWaitingListAsync(403));

        Assert.Equal(new[] { "Chess club", "Coding club", "Drama club" }, available.Select(c => c.AvailableClubTripDTO.ClubName));
        Assert.Equal(403, Assert.Single(await clubs.FindClubWaitingListAsync(BRANELORGroupType.Clubs)).ClubID);
        // Once the club is on the waiting list it drops out of the available list, unlike the list
        // read before joining.
        Assert.DoesNotContain(await clubs.GetAvailableClubsTripsAsync(BRANELORGroupType.Clubs), c => c.AvailableClubTripDTO.ClubID == 403);
    }

    [Fact]
    public async Task BookedWraparoundSessionsAddToTheBalanceOwed()
    {
        await using var app = await SchoolServerApp.SamAsync();
        app.Data.FixedToday = Monday;
        var clubs = app.Get<IClubsTripsDataServices>();
        var schedule = (await clubs.GetClubDetailsAsync(421, studentId: 7003)).StudentClubSchedule;

        // Only sessions not yet booked and not marked unavailable can be taken. Take(2) books the
        // first two in schedule order, and ClubChargeId -1 is passed as the charge for each.
        var sessions = schedule.Where(s => !s.IsScheduled && !s.IsDayUnavailable).Take(2)
            .Select(s => new ClubSession { StudentId = 7003, ClubScheduleId = s.ClubScheduleID, ClubChargeId = -1 }).ToList();
        Assert.True(await clubs.SaveStudentClubSchedulesAsync("421", sessions, null));
        var balance = (await app.Get<IPaymentsDataServices>().GetOutstandingBalancesAsync(7003)).Single(b => b.ClubID == 421);

        Assert.Equal((6, 27.00m, -17.00m), (balance.NumberOfSessions, balance.TotalCost, balance.TotalOutstanding));
    }

    [Fact]
    public async Task AChosenMealIsKeptAndComesOffTheProjectedBalance()
    {
        await using var app = await SchoolServerApp.JaneAsync();
        app.Data.FixedToday = Monday;
        var dinners = app.Get<IDinnerDataServices>();
        var week = await dinners.FindStudentDinnerMenuDetails(Monday, Monday.AddDays(6));
        // Wednesday's rows for menu 1 hold both the set items and the optional ones, which are
        // split below by IsOptional.
        var wednesday = week.DinnerMealSelectionAvailableDays.Where(d => d.CalendarDate == Monday.AddDays(2) && d.DinnerMenuID == 1).ToList();

        await dinners.SaveDinnerMenuSelectionAsync(new DinnerMenu
        {
            MenuDate = Monday.AddDays(2),
            MealTypeID = 1,
            SetMenuItems = wednesday.Where(d => !d.IsOptional).Select(d => new DinnerMenuItem { MenuItemId = d.DinnerMealChoiceItemID }).ToList(),
            OptionalMenuItemGroups = wednesday.Where(d => d.IsOptional).GroupBy(d => d.SortOrder)
                .Select(g => new OptionalMenuItemGroup { SortOrder = g.Key, SelectedMenuItemId = g.First().DinnerMealChoiceItemID }).ToList()
        });
        var after = await dinners.FindStudentDinnerMenuDetails(Monday, Monday.AddDays(6));

        // The projected balance is read again after the save, and the chosen meal is expected to
        // lower it by exactly 2.60.
        Assert.Equal(week.DinnerBalance - 2.60m, after.DinnerBalance);
        Assert.Contains(after.DinnerMenuRegisters, r => r.DinnerMealChoiceItemID == wednesday.First(d => d.DinnerFoodOptionName == "Roast chicken").DinnerMealChoiceItemID);
    }

    [Fact]
    public async Task ABookedSlotIsTakenAndTheTeacherNoLongerOutstanding()
    {
        await using var app = await SchoolServerApp.SamAsync();
        app.Data.FixedToday = Monday;
        var evenings = app.Get<IParentsEveningDataServices>();
        var before = await evenings.FindTimeSlotsAsync(51, 301);

        await evenings.BookTimeSlotAsync(new PEBookRequestDTO { parentsEveningID = 51, employeeID = 301, subjectID = 11, appointmentDate = new DateTime(2027, 1, 21, 16, 10, 0), description = "Maths" });
        var bookings = await evenings.FindAppointmentsAsync(51);
        var after = await evenings.FindTimeSlotsAsync(51, 301);

        // Two slots are already booked before the test books the next one, 16:10, for the same
        // teacher.
        Assert.Equal(new[] { "16:00", "16:05" }, before.Where(s => s.IsBooked).Select(s => s.AppointmentDateFormatted));
        Assert.True(after.Single(s => s.AppointmentDateFormatted == "16:10").IsBooked);
        Assert.Contains(bookings.Appointments, a => a.EmployeeID == 301 && a.AppointmentDate.Hour == 16);
        Assert.DoesNotContain(bookings.OutstandingAppointments, a => a.EmployeeID == 301);
    }

    [Fact]
    public async Task ImportantDocumentsForTheYearGroupOpen()
    {
        await using var app = await SchoolServerApp.SamAsync();
        var documents = app.Get<IImportantDocumentDataServices>();

        var list = await documents.GetImportantDocumentsAsync();
        // Opens the first attachment of the first document in the returned order. The first four
        // bytes are then checked against the PDF file signature.
        var file = await documents.GetImportantDocumentFileAsync(list.First().Attchements.First().ImportantDocumentAttachmentID);

        Assert.Equal(new[] { "Parents' evening guide", "Term dates 2026/2027", "Uniform policy" }, list.Select(d => d.Title));
        Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(file, 0, 4));
    }

    [Fact]
    public async Task ASavedContactFormKeepsTheNewPhoneForApproval()
    {
        await using var app = await SchoolServerApp.JaneAsync();
        var forms = app.Get<IPersonDetailsDataServices>();
        var details = await forms.GetContactDetailsAsync();

        // The new phone is added to the details as read, and the whole record is saved back. After
        // saving, the list holds three numbers, with the new one flagged as pending approval
        // rather than applied.
        details.Telephones.Add(new TelephoneDetailsDTO { Telephone = new TelephoneDTO { Number = "07700 900999" }, TelephoneTypeCategory = 3 });
        await forms.SavePersonDetailsAsync(details);
        var saved = await forms.GetContactDetailsAsync();

        Assert.Equal(3, saved.Telephones.Count);
        Assert.True(saved.Telephones.Single(t => t.Telephone.Number == "07700 900999").IsPendingApproval);
    }
}
