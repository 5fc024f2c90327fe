/*
 * Drives the medical-details step of a student data-collection form. The shared form object
 * arrives through the navigation query, and the blood-group and surgery pickers are pre-selected
 * by matching the text already stored on the student. Validation copies the picker choices back
 * into the student's additional details before it checks the required fields, so the later
 * sections and the send see those values. Moving forward either opens whichever section the form
 * names next or sends the form to the school, passing the same form object to each following page
 * and to the SEN page.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppFramework.Core.Constants;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.DataCollection;
using ParentApp.Core.Models.WebServices.Framework.Lookup;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms;

public partial class StudentMedicalDetailsPageModel : PageModelBase
{
    readonly IPageService _pageService;
    readonly IDataCollectionManager _dataCollectionManager;
    /// <summary>
    /// The form being edited across sections. The same reference is placed in the query for the
    /// next section page and for the SEN page.
    /// </summary>
    StudentDataCollectionForm form;
    string nextButtonTitle;
    /// <summary>
    /// Picker selection kept apart from the stored text until ValidateForm writes it back into the
    /// form.
    /// </summary>
    BloodGroupDTO selectedBloodGroup;
    SurgeryDTO selectedLinkedSurgery;
    /// <summary>
    /// True when the SEN needs flag or the SEN provisions flag is set to visible in the
    /// configuration.
    /// </summary>
    bool isSENVisible;
    bool isFormAdmission;

    public StudentDataCollectionForm Form
    {
        get => form;
        set => SetProperty(ref form, value);
    }

    public string NextButtonTitle
    {
        get => nextButtonTitle;
        set => SetProperty(ref nextButtonTitle, value);
    }

    public BloodGroupDTO SelectedBloodGroupDTO
    {
        get => selectedBloodGroup;
        set => SetProperty(ref selectedBloodGroup, value);
    }

    public SurgeryDTO SelectedSurgeryDTO
    {
        get => selectedLinkedSurgery;
        set => SetProperty(ref selectedLinkedSurgery, value);
    }

    public bool IsSENVisible
    {
        get => isSENVisible;
        set => SetProperty(ref isSENVisible, value);
    }

    public bool IsFormAdmission
    {
        get => isFormAdmission;
        set => SetProperty(ref isFormAdmission, value);
    }

    public StudentMedicalDetailsPageModel(IPageService pageService, IDataCollectionManager dataCollectionManager)
    {
        _pageService = pageService;
        _dataCollectionManager = dataCollectionManager;
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // The cast throws if the "Form" key is missing or holds another type. InitializeAsync
        // reads Form straight away, so this must run first.
        Form = (StudentDataCollectionForm)query["Form"];
    }

    public override Task InitializeAsync()
    {
        IsSENVisible = Form.MedicalDetailsConfiguration.QUALEDORStudentSENNeedsVisible || Form.MedicalDetailsConfiguration.QUALEDORStudentSENProvisionsVisible;
        IsFormAdmission = Form.IsAdmission;
        string bloodGroupText = Form.Person.StudentAdditionalDetails.BloodGroupText;

        if (!string.IsNullOrEmpty(bloodGroupText))
            SelectedBloodGroupDTO = Form.StudentMedicalLookup.BloodGroups.FirstOrDefault(i => i.BloodGroupDescription is not null && i.BloodGroupDescription.Equals(bloodGroupText));

        string surgeryText = Form.Person.StudentAdditionalDetails.SurgeryText;

        if (!string.IsNullOrEmpty(surgeryText))
            SelectedSurgeryDTO = Form.StudentMedicalLookup.Surgeries.FirstOrDefault(i => i.SurgeryDescription is not null && i.SurgeryDescription.Equals(surgeryText));

        NextButtonTitle = Form.GetNextButtonTitle(DataCollectionSection.MedicalDetails);
        return Task.CompletedTask;
    }

    [RelayCommand]
    async Task NavigatePreviousAsync()
    {
        await _pageService.PopAsync();
    }

    [RelayCommand]
    async Task NavigateNextAsync()
    {
        // Besides checking fields, ValidateForm writes the picker choices into the form, so the
        // next section or the send sees the current selection.
        string validationResult = ValidateForm();

        if (!string.IsNullOrEmpty(validationResult))
        {
            await _pageService.DisplayAlert(AppResources.AlertTitle_Default, validationResult, AppResources.Ok_Option);
            return;
        }

        // Any next action other than these two leaves the user on this page.
        switch (Form.GetNextAction(DataCollectionSection.MedicalDetails))
        {
            case DataCollectionNextAction.NavigateNextSection:
                await NavigateNextSection();
                break;
            case DataCollectionNextAction.SendFormToSchool:
                await SaveAsync();
                break;
        }
    }

    [RelayCommand]
    async Task SaveAsync()
    {
        try
        {
            // This also runs when SaveAsync is invoked directly as a command. When reached from
            // NavigateNextAsync, validation runs a second time and writes the same values again.
            string validationResult = ValidateForm();

            if (!string.IsNullOrEmpty(validationResult))
            {
                await _pageService.DisplayAlert(AppResources.AlertTitle_Default, validationResult, AppResources.Ok_Option);
                return;
            }

            // Only the send is wrapped in the busy state. The success alert and the navigation run
            // after it, and a failure skips both, is logged and is told to the user.
            await IsBusyFor(async () =>
            {
                await _dataCollectionManager.SendFormToSchoolAsync(Form, DataCollectionSection.MedicalDetails);
            });

            await _pageService.DisplayAlert(AppResources.AlertTitle_Success, AppResources.Dataforms_Alert_SaveSuccess, AppResources.Ok_Option);
            // After a successful send, the user goes to the data-collection page under the MyChild
            // route rather than to another section.
            await _pageService.NavigateToAsync($"//{BRANELORNavigationRoute.MyChild}/{BRANELORNavigationRoute.DataCollection}");
        }
        catch (Exception ex)
        {
            LogException(ex);
            await _pageService.DisplayAlert(AppResources.AlertTitle_Default, AppResources.Dataforms_Alert_SendFailed, AppResources.Ok_Option);
        }
    }

    async Task NavigateNextSection()
    {
        Dictionary<string, object> query = new()
        {
            { "Form", Form }
        };

        // A next section not listed in this switch produces no navigation.
        switch (Form.GetNextSection(DataCollectionSection.MedicalDetails))
        {
            case DataCollectionSection.OtherDetails:
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.OtherDetails, query);
                break;
            case DataCollectionSection.PreviousSchools:
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.PreviousSchools, query);
                break;
            case DataCollectionSection.Languages:
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.Languages, query);
                break;
            case DataCollectionSection.ContactDetails:
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.ContactInformation, query);
                break;
        }
    }

    string ValidateForm()
    {
        // A read-only form skips both the write-back and the required-field checks, so the stored
        // details stay as loaded.
        if (Form.IsFormReadOnly)
            return string.Empty;

        if (SelectedBloodGroupDTO is not null)
        {
            // The entry with ID -1 clears both the text and the value. For example, if Blood Group
            // is required and this entry is picked, BloodGroupText becomes "", and the check below
            // returns "Blood Group is a required field."
            if (SelectedBloodGroupDTO.BloodGroupID == -1)
            {
                Form.Person.StudentAdditionalDetails.BloodGroupText = "";
                Form.Person.StudentAdditionalDetails.BloodGroupVal = "";
            }
            else
            {
                Form.Person.StudentAdditionalDetails.BloodGroupText = SelectedBloodGroupDTO.BloodGroupDescription;
                // The ID is stored as text, so ID 3 becomes "3".
                Form.Person.StudentAdditionalDetails.BloodGroupVal = SelectedBloodGroupDTO.BloodGroupID.ToString();
            }
        }


        if (SelectedSurgeryDTO is not null)
        {
            if (SelectedSurgeryDTO.SurgeryID == -1)
            {
                Form.Person.StudentAdditionalDetails.SurgeryText = "";
                Form.Person.StudentAdditionalDetails.SurgeryVal = "";
            }
            else
            {
                Form.Person.StudentAdditionalDetails.SurgeryText = SelectedSurgeryDTO.SurgeryDescription;
                Form.Person.StudentAdditionalDetails.SurgeryVal = SelectedSurgeryDTO.SurgeryID.ToString();
            }
        }


        // Emergency consent is checked before the other fields and returns its own message. It
        // passes only when the stored value is exactly "Given".
        if (Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsEmerConsentRequired && !Form.Person.StudentAdditionalDetails.EmergencyConsentGivenToSchool.Equals("Given"))
            return "Emergency Consent is a required field.";

        // The else-if chain reports only the first missing field in this order. If both the NHS
        // number and the blood group are missing, the result is "NHS Number is a required field."
        string validationField = "";

        if (Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsNHSNumberRequired && string.IsNullOrEmpty(Form.Person.StudentAdditionalDetails.NHSNumber))
            validationField = "NHS Number";
        else if (Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsBloodGroupRequired && string.IsNullOrEmpty(Form.Person.StudentAdditionalDetails.BloodGroupText))
            validationField = "Blood Group";
        else if (Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsParamedSupportRequired && !Form.SelectedParamedicalSupportTypes.Any())
            validationField = "Paramedical Support";
        else if (Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsMedicalConditionsRequired && !Form.SelectedMedicalConditions.Any())
            validationField = "Medical Conditions";
        else if (Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsDisabilitiesRequired && !Form.SelectedDisabilities.Any())
            validationField = "Disabilities";
        else if (Form.MedicalDetailsConfiguration.QUALEDORMedicalDetailsLinkedSurgForcesRequired && string.IsNullOrEmpty(Form.Person.StudentAdditionalDetails.SurgeryText))
            validationField = "Linked Surgery";

        if (string.IsNullOrEmpty(validationField))
            return string.Empty;

        return $"{validationField} is a required field.";
    }

    [RelayCommand]
    async Task NavigateSENAsync()
    {
        // The SEN page gets the same form, and no validation or write-back of the pickers happens
        // before this navigation.
        Dictionary<string, object> query = new()
        {
            { "Form", Form }
        };

        await _pageService.NavigateToAsync(BRANELORNavigationRoute.SEN, query);
    }
}
