/*
 * Runs the data-collection screen for the selected student. On load it refreshes the school
 * configuration, fetches the consent documents, the user's recorded consents and the student and
 * contact forms, then works out which sections are visible and which amendment notice to show. The
 * school configuration decides once whether this is an admission form, and that flag is passed to
 * both form loads. Every section tap first passes a consent check that can open a consent sheet,
 * whose confirm and cancel commands are defined here. After that check, taps navigate with the
 * matching form as the "Form" parameter.
 */
using System.Text;
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.DataCollection;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms;

public partial class DataFormsPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IAppEnvironment _appEnvironment;
    private readonly IBottomSheetService _bottomSheetService;
    private readonly IPersonDetailsDataServices _personDetailsDataServices;
    private readonly IDataCollectionManager _dataCollectionManager;
    private readonly IDocumentService _documentService;
    /// <summary>
    /// IDs of the consent documents the user has already accepted. It is loaded in InitializeAsync
    /// and reloaded after consents are saved, and CheckConsents and ConfirmConsentsAsync read it.
    /// It stays null until InitializeAsync has run.
    /// </summary>
    private ICollection<int> _consents;

    public DataFormsPageModel(
        IPageService pageService,
        IAppEnvironment appEnvironment,
        IBottomSheetService bottomSheetService,
        IPersonDetailsDataServices personDetailsDataServices,
        IDataCollectionManager dataCollectionManager,
        IDocumentService documentService)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;
        _bottomSheetService = bottomSheetService;
        _personDetailsDataServices = personDetailsDataServices;
        _dataCollectionManager = dataCollectionManager;
        _documentService = documentService;
    }

    private bool isAdmissionForm;
    /// <summary>
    /// Hand-written observable property: PropertyChanged is raised only when the value actually
    /// changes, so assigning the same value again causes no UI update. The other bool properties
    /// below follow the same pattern.
    /// </summary>
    public bool IsAdmissionForm
    {
        get => isAdmissionForm;
        set
        {
            if (isAdmissionForm != value)
            {
                isAdmissionForm = value;
                OnPropertyChanged();
            }
        }
    }

    public override async Task InitializeAsync()
    {
        // The configuration is refreshed first because the admission flag and the previous-school
        // and language visibility checks below all read from it.
        await _appEnvironment.SchoolConfiguration.RefreshAsync();

        ConsentDocuments = await _personDetailsDataServices.GetConsentDocumentsAsync();
        _consents = await _personDetailsDataServices.GetUserConsentAsync();

        // The flag must be set before the two form loads, which receive it through the backing
        // field and so get the same value.
        IsAdmissionForm = await _appEnvironment.SchoolConfiguration.IsAdmissionFormAsync();
        NavigationTitle = IsAdmissionForm ? "Admission Form" : "Data Collection Form";
        StudentDataCollectionForm = await _dataCollectionManager.GetDataCollectionFormAsync(isAdmissionForm);
        ContactDataCollectionForm = await _dataCollectionManager.GetContactDataCollectionFormAsync(isAdmissionForm);
        
        // The contact-information section shows when at least one of the home, telephone or email
        // student-detail settings is enabled in the loaded form's configuration.
        IsStudentContactInformationVisible = StudentDataCollectionForm.Configuration.QUALEDORStudentDetailsHomeVisible ||
                                             StudentDataCollectionForm.Configuration.QUALEDORStudentDetailsTelephoneVisible ||
                                             StudentDataCollectionForm.Configuration.QUALEDORStudentDetailsEmailVisible;

        // Unlike the other flags, this one comes from the selected student's DTO and not from the
        // loaded form.
        IsStudentDetailsVisible = _appEnvironment.SelectedUser.SelectedStudent.StudentDTO.ShowStudentDetails;
        IsStudentMedicalDetailsVisible = StudentDataCollectionForm.MedicalDetailsConfiguration.HasAnyMedialDetailsField();
        IsStudentOtherDetailsVisible = StudentDataCollectionForm.UDFs.Any();
        IsPreviousSchoolsVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalPreviousSchoolVisible(IsAdmissionForm);
        IsLanguagesVisible = _appEnvironment.SchoolConfiguration.QUALEDORStudentPersonalLanguageVisible(IsAdmissionForm);
        IsContactOtherDetailsVisible = ContactDataCollectionForm.UDFs.Any();
        
        // Runs last because it reads IsAdmissionForm and may mark the forms just loaded as
        // read-only.
        SetAmendmentText();
    }

    private void SetAmendmentText()
    {
        var schoolName = _appEnvironment.SelectedSchool.SchoolDTO.SchoolName;
        
        if (IsAdmissionForm)
        {
            // Only indexes 1 and 2 are read. Going by the messages, 1 refers to the Student
            // Details section and 2 to the Contact Details section, and a value of 1 means
            // submitted and awaiting approval.
            var statuses = _appEnvironment.SelectedUser.SelectedStudent.StudentDTO.AdmissionFormSubmitStatuses;

            // Both sections are pending, so both forms are locked and no further edits are
            // offered.
            if (statuses[1] == 1 && statuses[2] == 1)
            {
                AmendmentText = "You have already submitted the Admissions Form, and the information you submitted is awaiting approval from the "
                                    + _appEnvironment.SelectedSchool.SchoolDTO.SchoolName
                                    + ". In the meantime, you are unable to make any changes to the data you have submitted.";

                // The form is locked by calling SetFormAsReadOnly and also by setting its
                // IsFormReadOnly flag, and the other locked branches do the same.
                StudentDataCollectionForm.SetFormAsReadOnly();
                StudentDataCollectionForm.IsFormReadOnly = true;
                
                ContactDataCollectionForm.SetFormAsReadOnly();
                ContactDataCollectionForm.IsFormReadOnly = true;
            }
            else if (statuses[1] == 1)
            {
                // Example: statuses[1] = 1 and statuses[2] = 0 gives the submitted sentence plus
                // the hint to fill in Contact Details. Only the student form is locked and the
                // contact form stays editable. The hint is added only when the other status is
                // exactly 0.
                StringBuilder sb = new StringBuilder();
                sb.Append($"You have already submitted the Student Details section, and the information you submitted is awaiting approval from the {_appEnvironment.SelectedSchool.SchoolDTO.SchoolName}.");
                if (statuses[2] == 0)
                {
                    sb.Append(" In the meantime, you can fill in and submit the information in the Contact Details section.");
                }
            
                AmendmentText = sb.ToString();
            
                StudentDataCollectionForm.SetFormAsReadOnly();
                StudentDataCollectionForm.IsFormReadOnly = true;
            }
            else if (statuses[2] == 1)
            {
                // Mirror of the student branch: only the contact form is locked, and the Student
                // Details hint is added when statuses[1] is 0.
                StringBuilder sb = new StringBuilder();
                sb.Append($"You have already submitted the Contact Details section, and the information you submitted is awaiting approval from the {_appEnvironment.SelectedSchool.SchoolDTO.SchoolName}.");
                if (statuses[1] == 0)
                {
                    sb.Append(" In the meantime, you can fill in and submit the information in the Student Details section.");
                }
            
                AmendmentText = sb.ToString();
            
                ContactDataCollectionForm.SetFormAsReadOnly();
                ContactDataCollectionForm.IsFormReadOnly = true;
            }
            else
            {
                // No section is pending, so neither form is locked and the general instructions
                // name the school with its ID.
                AmendmentText =
                    $"Please fill in the form below. Fields marked with an asterisk (*) are required fields, and attached documentation may need to be acknowledged before you can submit your data. When you submit your data, {schoolName} - {_appEnvironment.SelectedSchool.SchoolDTO.ID} will approve any amendments before your data is permanently updated.";

            }
        }
        else
        {
            // Non-admission data collection forms are never locked here, and the notice explains
            // that changes need approval.
            AmendmentText =
                $"Please note - Any amendments will first be approved by the {schoolName} - {_appEnvironment.SelectedSchool.SchoolDTO.ID} administration staff before any records are permanently updated. Amendments that are not approved will revert back to their original state.";
        }
    }


    /// <summary>
    /// The toolkit generates the public IsConsentsConfirmed property, which the consent sheet sets
    /// before confirming.
    /// </summary>
    [ObservableProperty]
    private bool isConsentsConfirmed;

    [RelayCommand]
    private async Task ConfirmConsentsAsync()
    {
        // Without the confirmation flag the command does nothing, and the sheet stays open.
        if (IsConsentsConfirmed)
        {
            try
            {
                foreach (var n in ConsentDocuments)
                {
                    // Documents the user has already accepted and inactive documents are skipped,
                    // so only the missing active consents are saved, one call per document.
                    if (_consents.Contains(n.DocumentID) || !n.IsActive)
                    {
                        continue;
                    }

                    await IsBusyFor(async () =>
                    {
                        await _personDetailsDataServices.SaveUserConsentAsync(n.DocumentID);
                    });
                }
                // Reloading the consents lets the next CheckConsents see the newly saved IDs and
                // not reopen the sheet.
                await IsBusyFor(async () =>
                {
                    _consents = await _personDetailsDataServices.GetUserConsentAsync();
                });

            }
            catch (Exception ex)
            {
                // If a save throws, the remaining documents are not saved and _consents is not
                // reloaded, so the sheet will show again on the next tap.
                LogException(ex);
            }
            finally
            {
                // The sheet is dismissed whether or not saving succeeded.
                await _bottomSheetService.DismissAsync();
            }
        }
    }
    
    [RelayCommand]
    private async Task ConsentsCancelTappedAsync()
    {
        // Clearing the flag means a later reopening of the sheet starts unconfirmed.
        IsConsentsConfirmed = false;
        await _bottomSheetService.DismissAsync();
    }

    [ObservableProperty]
    private ICollection<ConsentDocumentDTO> consentDocuments;

    [ObservableProperty]
    private StudentDataCollectionForm studentDataCollectionForm;

    [ObservableProperty]
    private ContactDataCollectionForm contactDataCollectionForm;

    [RelayCommand]
    private async Task ConsentDocumentTappedAsync(ConsentDocumentDTO consentDocumentDTO)
    {
        // Double-quote characters are stripped from the payload before Base64 decoding.
        // Convert.FromBase64String throws a FormatException if what remains is not valid Base64.
        var bytes = Convert.FromBase64String(consentDocumentDTO.DocumentData.Replace("\"", ""));
        await _documentService.OpenDocument(consentDocumentDTO.DocumentName, bytes);
    }

    /// <summary>
    /// Returns true only when every active listed document ID is in _consents; an empty document list
    /// passes. On the first missing consent it opens the consent sheet with this page model and
    /// returns false.
    /// </summary>
    private async Task<bool> CheckConsents()
    {
        foreach (var n in ConsentDocuments)
        {
            if (n.IsActive && !_consents.Contains(n.DocumentID))
            {
                // The sheet receives this same instance, so it shares IsConsentsConfirmed and the
                // confirm and cancel commands above, both of which dismiss it.
                await _bottomSheetService.ShowBottomSheetAsync<DataFormsPageModel>("ConsentView", this);
                return false;
            }
        }

        return true;
    }

    [RelayCommand]
    private async Task StudentDetailsTappedAsync(string param)
    {
        if (!await CheckConsents())
        {
            return;
        }
        
        // A null form triggers the initialization command again. Navigation goes ahead only if
        // that reload produces the form, and the outcome is logged either way.
        if (StudentDataCollectionForm == null)
        {
            await InitializeAsyncCommand.ExecuteAsync(null);
            if (StudentDataCollectionForm == null)
            {
                Logger.Error("StudentDetailsTappedAsync called with NULL StudentDataCollectionForm");
                return;
            }

            Logger.Warning("StudentDetailsTappedAsync - received null StudentDataCollectionForm but recovered after initAsync");
        }

        // Every student route gets the same student form under the "Form" key.
        var parameters = new Dictionary<string, object>
        {
            { "Form", StudentDataCollectionForm }
        };

        // Unrecognised parameter values fall through without navigating. "OtherDetails" and
        // "StudentContacts" share routes with the contact handler, and only the form passed
        // differs.
        switch (param)
        {
            case "StudentProfile":
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.StudentDataForm, parameters);
                break;
            case "StudentMedical":
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.StudentMedicalDetails, parameters);
                break;
            case "StudentContacts":
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.ContactInformation, parameters);
                break;
            case "PreviousSchools":
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.PreviousSchools, parameters);
                break;
            case "Languages":
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.Languages, parameters);
                break;
            case "OtherDetails":
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.OtherDetails, parameters);
                break;
        }
    }
    
    [RelayCommand]
    private async Task ContactDetailsTappedAsync(string param)
    {
        if (!await CheckConsents())
        {
            return;
        }
        
        if (ContactDataCollectionForm == null)
        {
            await InitializeAsyncCommand.ExecuteAsync(null);
            if (ContactDataCollectionForm == null)
            {
                Logger.Error("ContactDetailsTappedAsync called with NULL ContactDataCollectionForm");
                return;
            }

            Logger.Warning("ContactDetailsTappedAsync - received null ContactDataCollectionForm but recovered after initAsync");
        }
        
        // Every contact route gets the contact form under the "Form" key, so the shared
        // OtherDetails and ContactInformation pages edit contact data here.
        var parameters = new Dictionary<string, object>
        {
            { "Form", ContactDataCollectionForm }
        };

        // Unrecognised parameter values do nothing.
        switch (param)
        {
            case "ContactProfile":
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.ContactDataForm, parameters);
                break;
            case "OtherDetails":
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.OtherDetails, parameters);
                break;
            case "ParentContactDetails":
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.ContactInformation, parameters);
                break;
        }
    }

    private bool isStudentDetailsVisible;
    public bool IsStudentDetailsVisible
    {
        get => isStudentDetailsVisible;
        set
        {
            if (isStudentDetailsVisible != value)
            {
                isStudentDetailsVisible = value;
                OnPropertyChanged();
            }
        }
    }

    private bool isContactOtherDetailsVisible;
    public bool IsContactOtherDetailsVisible
    {
        get => isContactOtherDetailsVisible;
        set
        {
            if (isContactOtherDetailsVisible != value)
            {
                isContactOtherDetailsVisible = value;
                OnPropertyChanged();
            }
        }
    }
    
    private string _navigationTitle;
    public string NavigationTitle
    {
        get => _navigationTitle;
        set
        {
            // Ordinal comparison means any difference in casing raises a change, and two nulls
            // count as equal, so no notification is raised for them.
            if (!string.Equals(_navigationTitle, value, StringComparison.Ordinal))
            {
                _navigationTitle = value;
                OnPropertyChanged();
            }
        }
    }

    private string _amendmentText;

    public string AmendmentText
    {
        get => _amendmentText;
        set
        {
            if (!string.Equals(_amendmentText, value, StringComparison.Ordinal))
            {
                _amendmentText = value;
                OnPropertyChanged();
            }
        }
    }

    private bool isStudentMedicalDetailsVisible;
    public bool IsStudentMedicalDetailsVisible
    {
        get => isStudentMedicalDetailsVisible;
        set
        {
            if (isStudentMedicalDetailsVisible != value)
            {
                isStudentMedicalDetailsVisible = value;
                OnPropertyChanged();
            }
        }
    }

    private bool isStudentOtherDetailsVisible;
    public bool IsStudentOtherDetailsVisible
    {
        get => isStudentOtherDetailsVisible;
        set
        {
            if (isStudentOtherDetailsVisible != value)
            {
                isStudentOtherDetailsVisible = value;
                OnPropertyChanged();
            }
        }
    }

    private bool isPreviousSchoolsVisible;
    public bool IsPreviousSchoolsVisible
    {
        get => isPreviousSchoolsVisible;
        set
        {
            if (isPreviousSchoolsVisible != value)
            {
                isPreviousSchoolsVisible = value;
                OnPropertyChanged();
            }
        }
    }

    private bool isLanguagesVisible;
    public bool IsLanguagesVisible
    {
        get => isLanguagesVisible;
        set
        {
            if (isLanguagesVisible != value)
            {
                isLanguagesVisible = value;
                OnPropertyChanged();
            }
        }
    }

    private bool isStudentContactInformationVisible;
    public bool IsStudentContactInformationVisible
    {
        get => isStudentContactInformationVisible;
        set
        {
            if (isStudentContactInformationVisible != value)
            {
                isStudentContactInformationVisible = value;
                OnPropertyChanged();
            }
        }
    }
}
