/*
 * Wraps the dinner-menu web service calls for one student. Each method first asks the context
 * provider for a context (student id, contact id and service token) for the given account and
 * student. It then builds a request and sends it through the service executor with that context's
 * token. Reading menu details removes the days not flagged as published before returning them.
 * Saving flattens the menu's fixed items and the chosen item of each optional group into a single
 * list of ids.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using ParentApp.Core.Contracts.DataServices.Dinner;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.DataServices.Base;
using ParentApp.Core.Models.Dinner;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Dinner;
using System.Threading.Tasks;
using System;
using System.Linq;

namespace ParentApp.Core.DataServices.Dinner;

public class DinnerDataServices : IDinnerDataServices
{
    private readonly IServiceExecutor _serviceExecutor;

    private readonly IDataServiceContextProvider _contextProvider;

    public DinnerDataServices(IServiceExecutor serviceExecutor, IDataServiceContextProvider contextProvider)
    {
        _serviceExecutor = serviceExecutor;
        _contextProvider = contextProvider;
    }

    /// <summary>
    /// The request's StudentID comes from the resolved context, not straight from studentId. The
    /// nullable start and end dates are passed to the service unchanged.
    /// </summary>
    public async Task<DinnerMenuSelectionDTO> FindStudentDinnerMenuDetails(DateTime? startDate, DateTime? endDate, int studentId = -1, QUALEDORAccount? account = null)
    {
        var context = await _contextProvider.GetContextAsync(account, null, studentId);
        var request = new FindStudentDinnerMenuDetailsRequest
        {
            StudentID = context.StudentId,
            StartDate = startDate,
            EndDate = endDate
        };
        var dinnerMenuSelection = await _serviceExecutor.PostAsync<FindStudentDinnerMenuDetailsRequest, DinnerMenuSelectionDTO>("api/v1/dinner/FindStudentDinnerMenuDetails", request, context.ServiceToken);

        // Remove unpublished days
        dinnerMenuSelection.DinnerMealSelectionAvailableDays?.RemoveAll(dinnerMealSelectionAvailableDayDTO => !dinnerMealSelectionAvailableDayDTO.IsPublished);   

        // The same object the service returned is handed back, with its available-days list
        // filtered in place.
        return dinnerMenuSelection;
    }

    public async Task SaveDinnerMenuSelectionAsync(DinnerMenu dinnerMenu, int studentId = -1, QUALEDORAccount? account = null)
    {
        var context = await _contextProvider.GetContextAsync(account, null, studentId);
        // Fixed items come first, then one selected id per optional group in group order. For
        // example, fixed items 5 and 7 with group choices 12 and 15 give ChoicesIDs [5, 7, 12,
        // 15].
        var choicesIds = dinnerMenu.SetMenuItems.Select(m => m.MenuItemId).ToList();
        foreach (var optionalMenuItemGroup in dinnerMenu.OptionalMenuItemGroups)
        {
            choicesIds.Add(optionalMenuItemGroup.SelectedMenuItemId);
        }

        // ModifiedBy is the contact id from the resolved context, so the save is recorded against
        // the signed-in contact rather than the student.
        var request = new SaveDinnerMenuRequest()
        {
            ChoicesIDs = choicesIds,
            SelectedDate = dinnerMenu.MenuDate,
            StudentID = context.StudentId,
            ModifiedBy = context.ContactId,
            MealTypeID = dinnerMenu.MealTypeID
        };
        await _serviceExecutor.PostAsync<SaveDinnerMenuRequest>("api/v1/dinner/SaveStudentMenuSelections", request, context.ServiceToken);
    }

    /// <summary>
    /// Only the account is used to resolve the context here. The selection is identified by
    /// registerId alone and deleted through a GET route.
    /// </summary>
    public async Task DeleteStudentMealSelectionAsync(int registerId, QUALEDORAccount? account = null)
    {
        var context = await _contextProvider.GetContextAsync(account);
        await _serviceExecutor.GetAsync($"api/v1/dinner/DeleteStudentMenuSelections/{registerId}", context.ServiceToken);
    }

    public async Task<StudentDinnerDetailsDTO> FindStudentDinnerDetailsAsync(int studentId = -1, QUALEDORAccount? account = null)
    {
        var context = await _contextProvider.GetContextAsync(account, null, studentId);
        // The student id in the route is the one from the resolved context.
        var studentDinnerDetails = await _serviceExecutor.GetAsync<StudentDinnerDetailsDTO>($"api/v1/dinner/FindStudentDinnerDetails/{context.StudentId}", context.ServiceToken);
        return studentDinnerDetails;
    }
}
