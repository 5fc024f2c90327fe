/*
 * Lists the additional contacts on a contact data collection form and sends that section to the
 * school. To add or edit a contact, the page first marks the work on the form and then hands this
 * Form object to the contact form page. When this page initializes with IsOtherContact set, the
 * pending contact is saved into the form. Deleting changes only the local list, and nothing
 * reaches the school until SaveFormAsync passes the minimum-count check.
 */
using System.Diagnostics.CodeAnalysis;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.DataCollection;
using CommunityToolkit.Mvvm.Input;
using AppFramework.Core.PageModels.Base;
using AppFramework.Core.Models.Controls;

namespace ParentApp.Core.PageModels.Tabs.Modules.DataForms;

public partial class AdditionalContactsPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IDataCollectionManager _dataCollectionManager;

    ContactDataCollectionForm _form;
    public ContactDataCollectionForm Form
    {
        get => _form;
        set
        {
            if (Equals(_form, value))
                return;

            _form = value;
            OnPropertyChanged(nameof(Form));
        }
    }

    public AdditionalContactsPageModel(IPageService pageService, IDataCollectionManager dataCollectionManager)
    {
        _pageService = pageService;
        _dataCollectionManager = dataCollectionManager;
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        Form = (ContactDataCollectionForm)query["Form"];
    }

    public override Task InitializeAsync()
    {
        // Runs on every initialize, so when the flag is set, the contact prepared through
        // StartAddingAdditionalContact or StartUpdatingAdditionalContact is committed here.
        if (Form.IsOtherContact)
            Form.SaveAdditionalContact();

        return Task.CompletedTask;
    }

    [RelayCommand]
    private async Task RightPrimaryTappedAsync()
    {
        // Runs before navigation so that the form is already prepared for a new entry when the
        // contact page receives it.
        Form.StartAddingAdditionalContact();

        var queryAttribues = new Dictionary<string, object>
        {
            { "Form", Form }
        };

        await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.ContactDataForm}", queryAttribues);
    }

    [RelayCommand]
    private async Task NavigatePreviousAsync()
    {
        await _pageService.PopAsync();
    }

    [RelayCommand]
    private async Task SaveFormAsync()
    {
        try
        {
            var areValuesValid = await ValidateForm();

            if (!areValuesValid)
                return;

            await IsBusyFor(async () =>
            {
                await _dataCollectionManager.SendFormToSchoolAsync(Form, DataCollectionSection.AdditionalContacts);
            });

            await _pageService.DisplayAlert("", AppResources.Dataforms_Alert_SaveSuccess_Parent, AppResources.Ok_Option);

            // After a successful send, the page moves to the data collection page by an absolute
            // route instead of popping back.
            await _pageService.NavigateToAsync($"//{BRANELORNavigationRoute.MyChild}/{BRANELORNavigationRoute.DataCollection}", null);
        }
        catch (Exception e)
        {
            // Any failure, including one from the send, shows the exception's own message, and the
            // page stays open.
            await _pageService.DisplayAlert("", e.Message, AppResources.Ok_Option);
        }
    }

    private async Task<bool> ValidateForm()
    {
        // With a minimum of 2 and one contact listed, for example, the alert asks for at least 2
        // and nothing is sent. A count equal to or above the minimum passes.
        if (Form.OtherContacts.Count < Form.MinimumNumberOfAdditionalContactsRequired)
        {
            await _pageService.DisplayAlert("", $"School requires at least {Form.MinimumNumberOfAdditionalContactsRequired} additional contacts.", AppResources.Ok_Option);

            return false;
        }

        return true;
    }

    [RelayCommand]
    private async Task UpdateAdditionalContactAsync(OtherContact otherContact)
    {
        // Marks which contact is being edited before the same Form is handed to the contact page.
        Form.StartUpdatingAdditionalContact(otherContact);

        var queryAttribues = new Dictionary<string, object>
        {
            { "Form", Form }
        };

        await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.ContactDataForm}", queryAttribues);

    }

    [RelayCommand]
    private async Task DeleteAdditionalContactAsync(OtherContact otherContact)
    {
        // Removes the contact only from the form's list. The school sees the removal after the
        // next successful SaveFormAsync.
        Form.OtherContacts.Remove(otherContact);
    }
}
