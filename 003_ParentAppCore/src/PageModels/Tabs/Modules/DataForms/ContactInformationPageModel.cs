/*
 * Drives the contact-details step of a data-collection form, holding the passed form and the home,
 * telephone and email visibility and required flags taken from its configuration.
 * ApplyQueryAttributes must set Form before InitializeAsync runs, because InitializeAsync reads it
 * to pick the button title and flags. Taps open the address, phone or email pages with the same
 * form instance. Next validates the required categories against the person's lists, then asks the
 * form whether to go to the next section, send to school, or save an additional contact.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.DataCollection;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms;

public partial class ContactInformationPageModel : PageModelBase
{
    #region Variables

    private readonly IPageService _pageService;
    private readonly IDataCollectionManager _dataCollectionManager;

    /// <summary>
    /// Set from navigation query data; every command and validation dereferences it, so it must be
    /// non-null once the page is in use.
    /// </summary>
    private DataCollectionForm form;
    private DataCollectionConfiguration config;
    private string nextButtonTitle;
    /// <summary>
    /// These six flags start false and keep that value unless InitializeAsync matches a known form
    /// type, so an unmatched form shows no sections and requires nothing.
    /// </summary>
    private bool isHomeVisible = false;
    private bool isHomeRequired = false;
    private bool isTelephoneVisible = false;
    private bool isTelephoneRequired = false;
    private bool isEmailVisible = false;
    private bool isEmailRequired = false;

    public DataCollectionForm Form
    {
        get => form;
        set
        {
            // Equals skips the notification when the same reference, or an equal value, is
            // assigned again.
            if (Equals(form, value))
            {
                return;
            }
            form = value;
            OnPropertyChanged();
        }
    }
    public DataCollectionConfiguration Configuration
    {
        get => config;
        set
        {
            if (Equals(config, value))
            {
                return;
            }
            config = value;
            OnPropertyChanged();
        }
    }

    public string NextButtonTitle
    {
        get => nextButtonTitle;
        set
        {
            // Ordinal comparison means a title that differs only by culture-sensitive rules still
            // counts as a change.
            if (string.Equals(nextButtonTitle, value, StringComparison.Ordinal))
            {
                return;
            }
            nextButtonTitle = value;
            OnPropertyChanged();
        }
    }

    public bool IsHomeVisible
    {
        get => isHomeVisible;
        set
        {
            // Notifies only on an actual change, so repeated initialisation with the same values
            // raises no bindings update.
            if (isHomeVisible != value)
            {
                isHomeVisible = value;
                OnPropertyChanged();
            }
        }
    }

    public bool IsHomeRequired
    {
        get => isHomeRequired;
        set
        {
            if (isHomeRequired != value)
            {
                isHomeRequired = value;
                OnPropertyChanged();
            }
        }
    }

    public bool IsTelephoneVisible
    {
        get => isTelephoneVisible;
        set
        {
            if (isTelephoneVisible != value)
            {
                isTelephoneVisible = value;
                OnPropertyChanged();
            }
        }
    }

    public bool IsTelephoneRequired
    {
        get => isTelephoneRequired;
        set
        {
            if (isTelephoneRequired != value)
            {
                isTelephoneRequired = value;
                OnPropertyChanged();
            }
        }
    }

    public bool IsEmailVisible
    {
        get => isEmailVisible;
        set
        {
            if (isEmailVisible != value)
            {
                isEmailVisible = value;
                OnPropertyChanged();
            }
        }
    }

    public bool IsEmailRequired
    {
        get => isEmailRequired;
        set
        {
            if (isEmailRequired != value)
            {
                isEmailRequired = value;
                OnPropertyChanged();
            }
        }
    }
    #endregion

    #region Constructor

    public ContactInformationPageModel(IPageService pageService, IDataCollectionManager dataCollectionManager)
    {
        _pageService = pageService;
        _dataCollectionManager = dataCollectionManager;
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // The key is the literal "Form"; a missing key throws KeyNotFoundException and a value of
        // another type throws InvalidCastException.
        Form = (DataCollectionForm)query[nameof(Form)];
    }

    public override Task InitializeAsync()
    {
        // The title depends on what the form reports for ContactDetails, for example a send label
        // when this is the last section.
        NextButtonTitle = Form.GetNextButtonTitle(DataCollectionSection.ContactDetails);

        // Contact and student forms expose different configuration keys for the same three
        // categories, so each type maps its own pair of visible and required settings.
        if (Form is ContactDataCollectionForm ContactForm)
        {
            Configuration = ContactForm.Configuration;
            IsHomeVisible = ContactForm.Configuration.QUALEDORContactDetailsHomeVisible;
            IsHomeRequired = ContactForm.Configuration.QUALEDORContactDetailsHomeRequired;
            IsTelephoneVisible = ContactForm.Configuration.QUALEDORContactDetailsTelephoneVisible;
            IsTelephoneRequired = ContactForm.Configuration.QUALEDORContactDetailsTelephoneRequired;
            IsEmailVisible = ContactForm.Configuration.QUALEDORContactDetailsEmailVisible;
            IsEmailRequired = ContactForm.Configuration.QUALEDORContactDetailsEmailRequired;
        }
        else if (Form is StudentDataCollectionForm StudentForm)
        {
            Configuration = StudentForm.Configuration;
            IsHomeVisible = StudentForm.Configuration.QUALEDORStudentDetailsHomeVisible;
            IsHomeRequired = StudentForm.Configuration.QUALEDORStudentDetailsHomeRequired;
            IsTelephoneVisible = StudentForm.Configuration.QUALEDORStudentDetailsTelephoneVisible;
            IsTelephoneRequired = StudentForm.Configuration.QUALEDORStudentDetailsTelephoneRequired;
            IsEmailVisible = StudentForm.Configuration.QUALEDORStudentDetailsEmailVisible;
            IsEmailRequired = StudentForm.Configuration.QUALEDORStudentDetailsEmailRequired;
        }

        return Task.CompletedTask;
    }
    #endregion

    #region Commands

    [RelayCommand]
    private async Task ContactInformationTappedAsync(string param)
    {
        // Passing the same Form reference lets the sub-page edit the person's lists that
        // ValidateForm later counts.
        var queryparam = new Dictionary<string, object>()
        {
            { nameof(Form), Form }
        };
        // Only these three exact, case-sensitive strings navigate; any other parameter does
        // nothing.
        switch (param)
        {
            case "Address": await _pageService.NavigateToAsync(BRANELORNavigationRoute.Addresses, queryparam); break;
            case "Phone": await _pageService.NavigateToAsync(BRANELORNavigationRoute.Phones, queryparam); break;
            case "Mail": await _pageService.NavigateToAsync(BRANELORNavigationRoute.Mails, queryparam); break;
        }
    }

    [RelayCommand]
    private async Task NavigatePreviousAsync()
    {
        // Goes back one page without validating or saving.
        await _pageService.PopAsync();
    }

    private async Task NavigateNextSection()
    {
        // Reached after NavigateNextAsync has already validated, so a missing item can trigger a
        // second alert here.
        if (!await ValidateForm())
        {
            return;
        }

        var queryparam = new Dictionary<string, object>()
        {
            { nameof(Form), Form }
        };
        // Always targets the additional-contacts route, whatever section follows in the form.
        await _pageService.NavigateToAsync(BRANELORNavigationRoute.AdditionalContacts, queryparam);
    }

    [RelayCommand]
    async Task SaveAsync()
    {
        // Read-only forms are never sent; the user is returned to the data-collection list.
        if (Form.IsFormReadOnly)
        {
            // The leading double slash makes this an absolute Shell route, replacing the
            // navigation stack instead of pushing onto it.
            await _pageService.NavigateToAsync($"//{BRANELORNavigationRoute.MyChild}/{BRANELORNavigationRoute.DataCollection}");
            return;
        }
        try
        {
            // IsBusyFor wraps only the send, so the busy state ends before the alert appears.
            await IsBusyFor(async () =>
            {
                await _dataCollectionManager.SendFormToSchoolAsync(Form, DataCollectionSection.ContactDetails);
            });
            // The catch also covers this alert and the following navigation, so a failure in
            // either shows the send-failed message even after a successful send.
            await _pageService.DisplayAlert(string.Empty, AppResources.Dataforms_Alert_SaveSuccess_Parent, AppResources.Ok_Option, AlertType.Info);

            await _pageService.NavigateToAsync($"//{BRANELORNavigationRoute.MyChild}/{BRANELORNavigationRoute.DataCollection}");
        }
        catch (Exception ex)
        {
            // On failure the user stays on this page and can retry.
            LogException(ex);
            await _pageService.DisplayAlert(string.Empty, AppResources.Dataforms_Alert_SendFailed, AppResources.Ok_Option, AlertType.Info);
        }
    }

    [RelayCommand]
    private async Task NavigateNextAsync()
    {
        // Invoked directly, SaveCommand skips this check; only the Next path validates before
        // sending.
        if (!await ValidateForm()) return;
        switch (Form.GetNextAction(DataCollectionSection.ContactDetails))
        {
            case DataCollectionNextAction.NavigateNextSection:
                await NavigateNextSection();
                break;
            case DataCollectionNextAction.SendFormToSchool:
                await SaveAsync();
                break;
            // Stores the current contact as an additional contact on the form and does not
            // navigate from here.
            case DataCollectionNextAction.SaveAdditionalContact:
                ((ContactDataCollectionForm)Form).SaveAdditionalContact();
                var CurrentPage = Shell.Current.CurrentPage;
                break;
        }
    }

    private async Task<bool> ValidateForm()
    {
        // Read-only forms pass without checks because nothing can be edited.
        if (Form.IsFormReadOnly)
        {
            return true;
        }
        var isValid = true;

        // Checks run in order and stop at the first failure, so with no address and no telephone,
        // both required, only "Enter Address" is shown.
        if (Form.Person.Addresses.Count == 0 && IsHomeRequired)
        {
            await _pageService.DisplayAlert(string.Empty, "Enter Address", AppResources.Ok_Option, AlertType.Info);
            isValid = false;
        }
        else if (Form.Person.Telephones.Count == 0 && IsTelephoneRequired)
        {
            await _pageService.DisplayAlert(string.Empty, "Enter Telephone", AppResources.Ok_Option, AlertType.Info);
            isValid = false;
        }
        else if (Form.Person.Emails.Count == 0 && IsEmailRequired)
        {
            await _pageService.DisplayAlert(string.Empty, "Enter Email", AppResources.Ok_Option, AlertType.Info);
            isValid = false;
        }
        // True only when no required category is empty; visibility flags are not consulted, so a
        // hidden but required category still blocks progress.
        return isValid;
    }
    #endregion
}
