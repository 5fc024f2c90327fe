/*
 * Shows a student form's previous schools as one step of a sectioned data-collection flow. Adding
 * goes to the AddPreviousSchool route, and deleting edits the form and, outside admissions, saves
 * at once. The Next command requires at least one listed school unless the form is read-only, then
 * asks the form whether to open the following section or send the form to the school.
 * ApplyQueryAttributes has to supply the form before InitializeAsync runs, because InitializeAsync
 * reads it to set the next button's title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using AppFramework.Core.PageModels.Base;
using AppFramework.Core.Models.Controls;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.DataCollection;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms;

public partial class PreviousSchoolsPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IDataCollectionManager _dataCollectionManager;

    private StudentDataCollectionForm? _form;
    public StudentDataCollectionForm Form
    {
        get => _form!;
        set
        {
            if (Equals(_form, value))
                return;

            _form = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Compared ordinally, so PropertyChanged is raised only when the exact text changes.
    /// </summary>
    private string? _nextButtonTitle;
    public string? NextButtonTitle
    {
        get => _nextButtonTitle;
        set
        {
            if (string.Equals(_nextButtonTitle, value, StringComparison.Ordinal))
                return;

            _nextButtonTitle = value;
            OnPropertyChanged();
        }
    }

    public PreviousSchoolsPageModel(IPageService pageService, IDataCollectionManager dataCollectionManager)
    {
        _pageService = pageService;
        _dataCollectionManager = dataCollectionManager;
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Throws on a missing "Form" key or on any form that is not a StudentDataCollectionForm,
        // so a contact form cannot be used with this page.
        Form = (StudentDataCollectionForm)query[nameof(Form)];
    }

    public override Task InitializeAsync()
    {
        // The form picks the label for the PreviousSchools section; NavigateNextAsync asks the
        // same form for the matching action.
        NextButtonTitle = Form.GetNextButtonTitle(DataCollectionSection.PreviousSchools);
        return Task.CompletedTask;
    }

    [RelayCommand]
    public async Task AddPreviousSchoolAsync()
    {
        var parameters = new Dictionary<string, object>
        {
            { nameof(Form), Form! }
        };

        await _pageService.NavigateToAsync(BRANELORNavigationRoute.AddPreviousSchool, parameters);
    }

    [RelayCommand]
    private async Task DeletePreviousSchoolAsync(StudentPreviousSchoolDTO previousSchoolDTO)
    {
        try
        {
            // Same rule as the phone delete: entries not awaiting approval, and any entry on an
            // admission form, are removed; a pending entry on another form only triggers the
            // alert.
            if (!previousSchoolDTO.IsPendingApproval || Form!.IsAdmission)
            {
                Form.DeletePreviousSchool(previousSchoolDTO);

                if (!Form.IsAdmission)
                {
                    await IsBusyFor(async () =>
                    {
                        await _dataCollectionManager.SavePreviousSchoolsAsync(Form);
                    });
                }
            }
            else
            {
                await _pageService.DisplayAlert("", AppResources.Delete_Pending_Change_Alert, AppResources.Ok_Option, AlertType.Success);
            }
        }
        catch (Exception exception)
        {
            // The previous school that the school still holds goes back on the form.
            LogException(exception);
            Form!.Person.StudentAdditionalDetails.PreviousSchools.Add(previousSchoolDTO);
            await _pageService.DisplayAlert(string.Empty, AppResources.Dataforms_Alert_SendFailed, AppResources.Ok_Option, AlertType.Error);
        }
    }

    /// <summary>
    /// Read-only forms pass without checks; otherwise at least one previous school must be listed,
    /// so an empty list blocks moving on. Person and StudentAdditionalDetails are null-forgiven
    /// here.
    /// </summary>
    private bool ValidateForm()
    {
        if (Form!.IsFormReadOnly)
            return true;

        return Form.Person!.StudentAdditionalDetails!.PreviousSchools.Any();
    }

    [RelayCommand]
    private async Task NavigatePreviousAsync()
    {
        await _pageService.PopAsync();
    }

    [RelayCommand]
    private async Task NavigateNextAsync()
    {
        if (ValidateForm())
        {
            // Any action other than the two handled falls through and nothing happens.
            switch (Form.GetNextAction(DataCollectionSection.PreviousSchools))
            {
                case DataCollectionNextAction.NavigateNextSection:
                    await NavigateNextSection();
                    break;
                case DataCollectionNextAction.SendFormToSchool:
                    // On this path Next saves instead of navigating, and the page stays where it
                    // is.
                    await SaveAsync();
                    break;
            }
        }
        else
        {
            await _pageService.DisplayAlert("", "Please add previous school", AppResources.Ok_Option, AlertType.Success);
        }
    }

    [RelayCommand]
    private async Task SaveAsync()
    {
        // Failures are only logged and the user sees no error alert, unlike the delete path; the
        // success alert appears only when the save finished without throwing.
        try
        {
            await IsBusyFor(async () =>
            {
                await _dataCollectionManager.SavePreviousSchoolsAsync(Form!);
            });

            await _pageService.DisplayAlert("", AppResources.Dataforms_Alert_SaveSuccess, AppResources.Ok_Option, AlertType.Success);
        }
        catch (Exception exception)
        {
            LogException(exception);
        }
    }

    private async Task NavigateNextSection()
    {
        var parameters = new Dictionary<string, object>
        {
            { nameof(Form), Form! }
        };

        // Only ContactDetails and Languages lead anywhere from here; any other next section leaves
        // the user on this page. The same form reference travels on under the "Form" key.
        switch (Form.GetNextSection(DataCollectionSection.PreviousSchools))
        {
            case DataCollectionSection.ContactDetails:
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.ContactInformation, parameters);
                break;
            case DataCollectionSection.Languages:
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.Languages, parameters);
                break;
        }
    }
}
